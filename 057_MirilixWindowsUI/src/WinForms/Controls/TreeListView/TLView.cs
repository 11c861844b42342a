/*
 * Shows TLNode rows under TLColumn headers, grouping, sorting, laying out, painting and scrolling
 * them, and turns mouse and keyboard input into selection, collapse, sort and column changes. Auto
 * nodes are regrouped by Rebuild or RebuildAsync into TLTree roots keyed by the active column's
 * caption, while manual nodes go straight into the root list m_oNodes. RebuildLocations then
 * positions columns and rows and sizes both scroll bars; painting and hit tests read the
 * rectangles it produces, so layout must run before either gives sensible results. Selection is
 * one ordered list plus a pivot node and a cursor node, and changes are reported through
 * DoSelectedNodesChanged. Nested classes expose rows and cells to accessibility clients.
 */
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Utilities.UI.Support.Accessibility;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView
{
        /// <summary>
        /// Class used to display contents in a tree style.  Contains many options for
        /// displaying the contents as well as flexibility to mix and match.
        /// </summary>
        public class TLView : UserControl
        {
            #region Delegate Types

            /// <summary>
            /// Handler signatures for the events declared below. TLHandler carries no arguments, so
            /// subscribers to events such as OnColumnResize or OnColumnReorder must read the new
            /// widths or order from the control itself.
            /// </summary>
            public delegate void TLSubItemMouseHandler(ATLSubItem pSender, MouseEventArgs e);
            public delegate void TLSubItemCheckBoxHandler(TLSubItemCheckbox pCheckBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e);
            public delegate void TLHandler();
            public delegate void TLNodeHandler(TLNode pSender);
            public delegate void TLNodeListHandler(List<TLNode> pNodes);
            /// <summary>
            /// Shape of OnSelectedNodesChanged. DoSelectedNodesChanged passes the live
            /// m_oSelectedNodes list rather than a copy, so a handler that keeps or edits the list
            /// is touching the selection itself, together with whether mouse, keyboard or other
            /// code caused the change.
            /// </summary>
            public delegate void TLNodeListMethodHandler(List<TLNode> pNodes, ChangeMethodEnum pMethod);
            public delegate void TLBeforeDeleteHandler(TLNode pSender, BeforeDeleteEventArgs e);
            /// <summary>
            /// Raised by ProcessMouseUpColumnHeaders when a button release lands in a column's
            /// filter strip, with the column and its index in TLColumns.
            /// </summary>
            public delegate void DropDownButtonHander(TLColumn pColumn, int pIndex);
            /// <summary>
            /// GetColumnFilterText returns whatever the subscribed handler returns. With no
            /// subscriber it yields null, and with several subscribers only the last handler's
            /// array is kept, as with any multicast delegate that returns a value.
            /// </summary>
            public delegate IFilterLabel[] GetColumnFilterTextHandler(TLColumn pColumn);
            /// <summary>
            /// A handler attached to OnBeforeMouseWheel returns false to stop TLView_MouseWheel
            /// from scrolling for that wheel event; returning true lets the scroll go ahead.
            /// </summary>
            public delegate bool MouseEventBoolHandler(object sender, MouseEventArgs e);

            #endregion

            #region Enums

            /// <summary>
            /// Enum that determines how to group sub-items in columns
            /// </summary>
            public enum GroupStyleEnum
            {
                /// <summary>
                /// Nodes are automatically grouped by the sub-item that is in the active column.  Nodes
                /// are considered grouped if there is text in any of the active sub-items and the
                /// text matches another active sub-item.
                /// </summary>
                Auto,
                /// <summary>
                /// Nodes are displayed just as they are entered in the list.  
                /// This type will be used when all root level items must be displayed (node.RootNode == true)
                /// </summary>
                Manual,
                /// <summary>
                /// Nodes are automatically grouped by the sub-item that is in the active column.  Nodes
                /// are considered grouped if there is text in any of the active sub-items and the
                /// text matches another active sub-item.
                /// </summary>
                AutoTree
            }

            /// <summary>
            /// Determines where a node is relative to the mouse position.  This is primarily
            /// used when dragging nodes
            /// </summary>
            public enum MouseNodePositionEnum
            {
                /// <summary>
                /// Indictes that the mouse position was over the first half of the node. This so the 
                /// node can be moved before this node.
                /// </summary>
                FirstHalf,
                /// <summary>
                /// Indictes that the mouse position was over the last half of the node. This so the 
                /// node can be moved after this node.
                /// </summary>
                LastHalf,
                /// <summary>
                /// Indictes that the mouse position was over the deadzone. Dead zones are
                /// the spaces between editable sub-items, rows or columns.
                /// </summary>
                DeadZone,
                /// <summary>
                /// Indictes that the mouse position was over left and right edges of the "this" cell. 
                /// This is the resizing zone.
                /// </summary>
                ResizeZone
            }
            #endregion

            #region Private Fields

            /// <summary>
            /// One StringFormat shared by every TLView instance, configured once by the static
            /// constructor.
            /// </summary>
            private static StringFormat FORMAT;
            /// <summary>
            /// Static pen that OnPaint uses for column divider lines. UpdateThemeColors replaces it
            /// with a pen in the theme outline color and disposes the previous one.
            /// </summary>
            internal static Pen HIGHLIGHT_PEN;
            /// <summary>
            /// Half-width in pixels of the grab band around a column edge.
            /// ProcessMouseMoveColumnHeaders treats a pointer strictly within this distance of an
            /// edge as being over the resizer.
            /// </summary>
            internal static int COLUMN_GRAB_OFFSET;
            /// <summary>
            /// Extra width added when a double-click on a column edge sizes the active column to
            /// its content, so the header keeps room beside its caption.
            /// </summary>
            internal static int COLUMN_SORT_CARAT_OFFSET;

            /// <summary>
            /// Chooses which branch of Rebuild and RebuildAsync fills m_oNodes; a change here has
            /// no effect until the next rebuild.
            /// </summary>
            private GroupStyleEnum m_eGroupStyle;
            /// <summary>
            /// Columns in display order. A column's position in this list is also the sub-item
            /// index that GetSubItem uses on every node, which is why a header drag also calls
            /// ProcessReorderColumn on each root.
            /// </summary>
            private List<TLColumn> m_oColumns;
            /// <summary>
            /// Source rows for the Auto and AutoTree styles. They are not painted as roots; each
            /// rebuild groups them beneath freshly created TLTree roots.
            /// </summary>
            private ListThreadSafe<TLNode> m_oAutoNodes;
            /// <summary>
            /// Root rows that layout, painting, hit testing and keyboard navigation walk. In Manual
            /// style callers add to it directly; in the Auto styles each rebuild clears it and
            /// refills it with generated groups.
            /// </summary>
            protected List<TLNode> m_oNodes;
            /// <summary>
            /// Index of the column used for grouping and sorting. The constructor starts it at 1,
            /// and Rebuild and RebuildAsync reset it to 0 whenever it is not below the column
            /// count.
            /// </summary>
            private int m_iActiveColumn;
            private bool m_bWordWrap;
            private Point m_oCachedMousePoint;
            /// <summary>
            /// True from a mouse press over a column edge until the release, or until the pointer
            /// leaves the control; while it is set, every mouse move changes a column width.
            /// </summary>
            private bool m_bResizingHeader;
            /// <summary>
            /// Indexes of the columns on either side of the edge under the pointer, recorded on
            /// each header mouse move and read once a resize or double-click autosize starts.
            /// </summary>
            private int m_iHeaderInMotionLeft;
            private int m_iHeaderInMotionRight;
            /// <summary>
            /// Set when the grabbed edge is the right edge of the last visible column. The resize
            /// and the double-click autosize then act on that column itself rather than on its left
            /// neighbour.
            /// </summary>
            private bool m_bHeaderWidthResizing;
            /// <summary>
            /// Backs FilterEnabled, which adds the filter strip to the header height and rebuilds.
            /// It is separate from m_bFilteringEnabled, which FilteringEnabled only stores and
            /// returns.
            /// </summary>
            private bool m_bFilterEnabled;
            private bool m_bMouseDown;
            /// <summary>
            /// Recomputed on each header mouse move. While it is true, a press starts a resize
            /// instead of reaching the rows, and FindNodeFromPoint reports ResizeZone without
            /// searching.
            /// </summary>
            private bool m_bOverColumnResizer;
            /// <summary>
            /// Selected rows, kept ordered by TLNode's own comparison through SortSelectedNodes
            /// whenever entries are added. SelectedNode and PrevNode read its first entry, NextNode
            /// its last.
            /// </summary>
            protected List<TLNode> m_oSelectedNodes;
            /// <summary>
            /// Anchor of shift-selection ranges. Plain selection and ctrl-clicks move it,
            /// shift-extensions leave it in place, and Left or Right with no modifier toggles this
            /// node's collapse state.
            /// </summary>
            private TLNode m_oPivotNode;
            /// <summary>
            /// Keyboard caret. Ctrl+Up and ctrl+Down move it without touching the selection,
            /// shift+arrows extend the range from the pivot to the row beside it, and Space toggles
            /// its membership as a ctrl-click would.
            /// </summary>
            private TLNode m_oCursorNode;
            private bool m_bAllowTreeSelection;
            private bool m_bAllowTreeRightClick;
            /// <summary>
            /// True once a whole TLTree with its direct children has been selected. While it is
            /// set, adding a node (when trees are selectable) or removing one acts on its enclosing
            /// tree, and NextNode steps past the last selected tree.
            /// </summary>
            private bool m_bTreeSelected;
            private bool m_bShowHeader;
            private bool m_bAllowHeaderReorder;
            private bool m_bShowTotals;
            private bool m_bPostPaint;
            private bool m_bHighlightOnMouseOver;
            /// <summary>
            /// Row last found under the pointer by OnMouseMove while HighlightOnMouseOver is on;
            /// null over empty space.
            /// </summary>
            private TLNode m_oHighlightNode;
            protected bool m_bDrawLastColumnDivider;
            private bool m_bLoaded;
            /// <summary>
            /// Vertical and horizontal content offsets in pixels, always zero or negative in the
            /// code paths below. The scroll bar Value holds the negation, so scrolling 120 pixels
            /// down stores -120 here and 120 in the bar.
            /// </summary>
            private int m_iVScrollOffset;
            private int m_iHScrollOffset;
            private bool m_bSortDirection;
            private bool m_bFilteringEnabled;
            /// <summary>
            /// Duration in seconds of the most recent RebuildLocations, written in its finally
            /// block so a pass that throws is timed as well.
            /// </summary>
            internal double m_dLastRebuildLocationsTime;
            /// <summary>
            /// Keys of columns whose grouping also sorts the members of each group. When the active
            /// column's key is in this set, the rebuilds sort the children of every root TLTree,
            /// and a sort-direction flip reverses those children too.
            /// </summary>
            private readonly HashSet<string> m_oSubsortableColumns;
            /// <summary>
            /// Modifier state from the last KeyDown. Any KeyUp and any focus loss clear both flags,
            /// so they can read false while a modifier is still held after another key was
            /// released.
            /// </summary>
            private bool m_bCTRLDown;
            private bool m_bSHIFTDown;
            /// <summary>
            /// Smooths wheel scrolling. It is handed vScrollBar_Scroll in the constructor and moves
            /// the vertical offset through that handler.
            /// </summary>
            private ScrollBarAnimator _scrollingAnimator;
            /// <summary>
            /// Press location, the origin for the 8-pixel movement threshold that turns a header
            /// press into a column drag.
            /// </summary>
            private Point m_oMouseDownPoint;
            /// <summary>
            /// True once a header press has moved far enough to become a column drag;
            /// ProcessMouseUpColumnHeaders clears it after applying or dropping the move.
            /// </summary>
            private bool m_bMovingHeader;

            private IContainer components;
            public VScrollBar vScrollBar;
            public HScrollBar hScrollBar;
            /// <summary>
            /// Holds the vertical bar and the corner spacer. The panel's visibility, not the bar's,
            /// is what AdjustedWidth subtracts and what RebuildLocations toggles.
            /// </summary>
            private Panel panelVScrollBarHolder;
            /// <summary>
            /// Fills the square below the vertical bar when the horizontal bar is showing too.
            /// </summary>
            private Panel panelScrollSpacer;

            #endregion

            #region Fields

            /// <summary>
            /// Carries a Cancel flag for handlers with the TLBeforeDeleteHandler shape; the flag
            /// starts false and is changed only by whoever receives the object.
            /// </summary>
            public class BeforeDeleteEventArgs
            {
                #region Fields

                bool m_bCancel;

                #endregion

                #region Constructor

                public BeforeDeleteEventArgs()
                {
                    m_bCancel = false;
                }
                #endregion

                #region Public Methods

                public bool Cancel
                {
                    get { return m_bCancel; }
                    set { m_bCancel = value; }
                }
                #endregion
            }

            /// <summary>
            /// Enum that determines how to change selection in the tree; from keyboard, mouse or unknown
            /// </summary>
            public enum ChangeMethodEnum
            {
                /// <summary>
                /// Triggered by a mouse method ie clicking a node.
                /// </summary>
                Mouse,
                /// <summary>
                /// Trigger by a keyboard method ie using the arrow keys.
                /// </summary>
                Keyboard,
                /// <summary>
                /// Trigger by an other method.
                /// </summary>
                Unknown
            }

            /// <summary>
            /// Event the triggers when the selected nodes have changed
            /// </summary>
            public event TLNodeListMethodHandler OnSelectedNodesChanged;

            /// <summary>
            /// Event the triggers when a row has been collapsed or uncollapsed
            /// </summary>
            public event TLNodeHandler OnNodeCollapseChanged;

            /// <summary>
            /// Event that is triggered when Collapse All or UnCollapse All is triggered
            /// </summary>
            public event TLHandler OnCollapseAllChanged;

            /// <summary>
            /// The event that is triggered when a sub-item is selected
            /// </summary>
            public event TLSubItemMouseHandler OnSubItemMouseDown;

            /// <summary>
            /// The event that is triggered when the check state of a check box sub-item is changed
            /// </summary>
            public event TLSubItemCheckBoxHandler OnSubItemCheckBoxCheckChanged;

            /// <summary>
            /// The event that is triggered when a column width is changed through user resizing
            /// </summary>
            public event TLHandler OnColumnResize;

            /// <summary>
            /// The event that is triggered when the columns are reordered
            /// </summary>
            public event TLHandler OnColumnReorder;

            /// <summary>
            /// The event that is triggered during scrolling
            /// </summary>
            public event TLHandler OnVorHScroll;

            /// <summary>
            /// The event that is triggered a dropdown button is clicked
            /// </summary>
            public event DropDownButtonHander OnDropDownButtonClick;

            /// <summary>
            /// The event that is triggered when a filter balloon is about to show
            /// </summary>
            public event GetColumnFilterTextHandler OnGetColumnFilterText;

            /// <summary>
            /// The event that is trigger when the mouse scrolls
            /// </summary>
            public event MouseEventBoolHandler OnBeforeMouseWheel;

            /// <summary>
            /// The event that is triggered when a key is pressed
            /// </summary>
            public event KeyEventHandler OnKeyDownExtra;
            /// <summary>
            /// The event that is triggered when a key is released
            /// </summary>
            public event KeyEventHandler OnKeyUpExtra;

            /// <summary>
            /// The event that is triggered when the mouse moves over a new TLNode (highlight if true)
            /// </summary>
            public event TLNodeHandler OnHighlightNode;

            /// <summary>
            /// The event that is triggered when the mouse moves over empty area (highlight if true)
            /// </summary>
            public event TLHandler OnHighlightEmptySpace;

            #endregion

            #region Constructor

            /// <summary>
            /// Runs once before the first TLView is used. The grab band and the autosize allowance
            /// start at 2 and 24 pixels and pass through FormsUtil.ScaleUIHiRes before being
            /// stored.
            /// </summary>
            static TLView() {
                COLUMN_GRAB_OFFSET = FormsUtil.ScaleUIHiRes(2);
                COLUMN_SORT_CARAT_OFFSET = FormsUtil.ScaleUIHiRes(24);
                FORMAT = StringFormat.GenericDefault;
                // NoWrap keeps text on one line, NoClip lets it draw past its layout rectangle,
                // MeasureTrailingSpaces counts trailing blanks when measuring, and NoFontFallback
                // stops GDI+ from substituting another font for glyphs the chosen font lacks.
                FORMAT.FormatFlags = StringFormatFlags.NoFontFallback | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
                FORMAT.Trimming = StringTrimming.None;
                FORMAT.Alignment = StringAlignment.Near;
            }

            public TLView() {
                // Stays false until the fields below are set, because InitializeComponent resizes
                // the control and TLView_Resize must not run RebuildLocations on a half-built
                // instance.
                m_bLoaded = false;

                // Creates the scroll bars and panels first, since the statements below size and
                // wire them.
                this.InitializeComponent();
                this.m_eGroupStyle = GroupStyleEnum.Auto;
                this.m_fDpiX = 96f;
                this.m_fDpiY = 96f;
                this.m_oColumns = new List<TLColumn>();
                this.m_oAutoNodes = new ListThreadSafe<TLNode>();
                this.m_oNodes = new List<TLNode>();
                this.m_bWordWrap = true;
                this.m_iActiveColumn = 1;
                // -1 means no highlighted column; HighlightColumnIndex clamps any value into -1
                // through the last index.
                this._highlightColumnIndex = -1;
                this.m_bCTRLDown = false;
                this.m_bSHIFTDown = false;
                this.m_bMouseDown = false;
                this.m_bResizingHeader = false;
                this.m_bHeaderWidthResizing = false;
                this.m_bOverColumnResizer = false;
                this.m_oSelectedNodes = new List<TLNode>();
                this.m_oPivotNode = null;
                this.m_oCursorNode = null;
                this.m_bAllowTreeSelection = false;
                this.m_bAllowTreeRightClick = false;
                this.m_bTreeSelected = false;
                this.m_bShowHeader = true;
                this.m_bAllowHeaderReorder = false;
                this.m_bShowTotals = false;
                this.m_bPostPaint = false;
                this.m_bHighlightOnMouseOver = false;
                this.m_bDrawLastColumnDivider = true;
                this.m_bFilterEnabled = false;
                
                // From here on TLView_Resize lays the rows out again on every resize.
                this.m_bLoaded = true;
                this.m_iVScrollOffset = 0;
                this.m_iHScrollOffset = 0;
                this.m_bSortDirection = true;
                 
                this.m_bFilteringEnabled = false;
                this.m_oSubsortableColumns = new HashSet<string>();
                this.RebuildSuspended = false;

                // The bars take the system metric sizes instead of the 21-pixel designer values.
                this.vScrollBar.Width = System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
                this.hScrollBar.Height = System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight;

                this.ShowNodesWithNoChildren = false;
                this.SortItems = true;
                this.SortChildren = false;
                this.ChildrenSortComparison = null;

                this.MouseWheel += new MouseEventHandler(this.TLView_MouseWheel);
                // FontChanged clears the cached text height. It is hooked before
                // UpdateThemeColors, so the theme font assignment in that call already triggers a
                // relayout.
                this.FontChanged += new EventHandler(this.TLView_FontChanged);
                this.m_bDrawTreeSeparators = false;

                // -1 until the first RebuildLocations records the laid-out height.
                this.m_iPreferredHeight = -1;
                this.m_oToolTip = new ToolTip();
                // Tooltips appear after half a second, stay for two seconds when shown by hover,
                // and reshow after a tenth of a second when moving between tools.
                this.m_oToolTip.AutoPopDelay = (int) TimeSpan.FromSeconds(2).TotalMilliseconds;
                this.m_oToolTip.InitialDelay = (int) TimeSpan.FromSeconds(0.5).TotalMilliseconds;
                this.m_oToolTip.ReshowDelay = (int) TimeSpan.FromSeconds(0.1).TotalMilliseconds;
                this.m_oToolTip.ShowAlways = true;
                this.m_oToolTip.UseAnimation = true;
                this.m_oToolTip.UseFading = true;
                this.m_oToolTip.StripAmpersands = true;

                // Needs m_oNodes to exist, because it walks AllNodes to restyle every row.
                UpdateThemeColors();

                // Created after InitializeComponent so VScrollBar returns the real bar.
                _scrollingAnimator = new ScrollBarAnimator(VScrollBar, vScrollBar_Scroll);
                // The handler is removed again in Dispose.
                BBTheme.ThemeChanged += BBTheme_ThemeChanged;
            }

            /// <summary>
            /// Rebuilds brushes, fonts and pen from the current theme and restyles every row.
            /// </summary>
            private void BBTheme_ThemeChanged(object sender, EventArgs args)
            {
                UpdateThemeColors();
            }

            public void ShowToolTip(PointF pScreenPosition, string pToolTipText)
            {
                // Display time in milliseconds: three seconds.
                var klaxon = (int)TimeSpan.FromSeconds(3).TotalMilliseconds;
                if (Parent != null)
                {
                    // ToolTip.Show treats the point as relative to Parent, and the point is moved
                    // down by a scaled 25 pixels so the tip sits below it. Nothing is shown while
                    // the control has no parent.
                    pScreenPosition.Y += FormsUtil.ScaleUIHiRes(25);
                    m_oToolTip.Show(pToolTipText, Parent, Point.Truncate(pScreenPosition), klaxon);
                }
            }

            public void HideToolTip()
            {
                if (Parent != null)
                {
                    // Hides the tip on the same Parent window that ShowToolTip used, then calls
                    // FormsUtil.ResetMouseHover with this control's handle.
                    m_oToolTip.Hide(Parent);
                    FormsUtil.ResetMouseHover(Handle);
                }
            }

            /// <summary>
            /// Creates the replacements first, lets every row pick them up, and only then disposes
            /// the previous brushes, fonts and pen, so no row is restyled while it still holds an
            /// object that has already been disposed.
            /// </summary>
            private void UpdateThemeColors()
            {
                BackColor = BBTheme.Theme.UIBackgroundColor;
                SolidBrush oldBackgroundBrush = UIBackgroundBrush;
                SolidBrush oldSelectionBrush = SelectionBrush;
                SolidBrush oldOutlineBrush = OutlineBrush;
                Font oldThemeFont = m_oThemeFont;
                Font oldBoldFont = BoldFont;
                Pen oldHighlightPen = HIGHLIGHT_PEN;
                UIBackgroundBrush = new SolidBrush(BBTheme.Theme.UIBackgroundColor);
                // Selection fill is a blend of the background and the focused-item color, weighted
                // by the theme's SelectedOpacity.
                SelectionBrush = new SolidBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.SelectedOpacity));
                OutlineBrush = new SolidBrush(BBTheme.Theme.ControlOutlineColor);
                m_oThemeFont = BBTheme.Theme.FontFactory.CreateBodyFont();
                // Assigning Font raises FontChanged when the value differs, so TLView_FontChanged
                // clears the text-height cache and lays the rows out again.
                Font = m_oThemeFont;
                BoldFont = BBTheme.Theme.FontFactory.CreateBoldFont(BBTheme.Theme.FontFactory.BodySize);
                // HIGHLIGHT_PEN is static, so this assignment replaces the divider pen for every
                // TLView instance.
                HIGHLIGHT_PEN = new Pen(BBTheme.Theme.ControlOutlineColor);

                // refresh any nodes' theme
                foreach (var node in AllNodes)
                    node.UpdateThemeColors();

                oldBackgroundBrush?.Dispose();
                oldSelectionBrush?.Dispose();
                oldOutlineBrush?.Dispose();
                oldThemeFont?.Dispose();
                oldBoldFont?.Dispose();
                oldHighlightPen?.Dispose();
            }

            /// <summary>
            /// Theme brushes read while painting. Each is replaced, and its previous instance
            /// disposed, on every theme change.
            /// </summary>
            public SolidBrush UIBackgroundBrush { get; set; }
            public SolidBrush SelectionBrush { get; set; }
            public SolidBrush OutlineBrush { get; set; } 

            #endregion

            #region Public Methods

            /// <summary>
            /// A property to determine how to group the nodes
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public GroupStyleEnum GroupStyle
            {
                // Stored only; the new style applies at the next Rebuild. AddAutoNode,
                // ClearAutoNodes and RemoveAutoNode throw unless the style is Auto or AutoTree.
                get { return m_eGroupStyle; }
                set { m_eGroupStyle = value; }
            }

            /// <summary>
            /// Property to allow tree nodes to be selected
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool AllowTreeSelection
            {
                get { return m_bAllowTreeSelection; }
                // Read by selection and navigation: when true, TLTree rows can be selected, a
                // TLTree click selects the tree with its direct children, and keyboard steps stop
                // on trees instead of passing over them.
                set { m_bAllowTreeSelection = value; }
            }

            /// <summary>
            /// A property to allow right clicking on the TreeNodes to select them, similar
            /// to how a left click selects the nodes
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool AllowTreeRightClick
            {
                // Stored and returned here; nothing else in this class reads it.
                get { return m_bAllowTreeRightClick; }
                set { m_bAllowTreeRightClick = value; }
            }

            /// <summary>
            /// Determines if the header should be displayed
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool ShowHeader
            {
                // Decides whether layout reserves FullHeaderHeight at the top, whether OnPaint
                // clips rows below it and draws it, and whether header mouse handling applies.
                // Stored only; call RebuildLocations to move the rows.
                get { return m_bShowHeader; }
                set { m_bShowHeader = value; }
            }

            /// <summary>
            /// Determines if the headers can be reordered via mouse dragging
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool AllowHeaderReorder
            {
                // Checked by ProcessMouseMoveColumnHeaders before a pressed header may turn into a
                // drag.
                get { return m_bAllowHeaderReorder; }
                set { m_bAllowHeaderReorder = value; }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool ShowTotals
            {
                // Read by the rebuilds, which set ShowChildCount on every cloned sub-item of a
                // generated group row.
                get { return m_bShowTotals; }
                set { m_bShowTotals = value; }
            }

            /// <summary>
            /// Parent post paint
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool PostPaint
            {
                // When true, OnPaint runs a second pass calling PostPaint on each visible root
                // after all roots have painted, so that pass draws above every row.
                get { return m_bPostPaint; }
                set { m_bPostPaint = value; }
            }

            /// <summary>
            /// Determines if the highlight node should be highlighted when it is moved over
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool HighlightOnMouseOver
            {
                // Only when this is true does OnMouseMove hit-test rows and raise OnHighlightNode
                // or OnHighlightEmptySpace.
                get { return m_bHighlightOnMouseOver; }
                set { m_bHighlightOnMouseOver = value; }
            }

            /// <summary>
            /// The currently highlighted node.
            /// </summary>
            public TLNode HighlightNode
            {
                get { return m_oHighlightNode; }
                // Settable from outside, but OnMouseMove overwrites it on the next move while
                // highlighting is on.
                set { m_oHighlightNode = value; }
            }

            /// <summary>
            /// Determines if the CTRL button is current being pressed
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool CTRLDown
            {
                get { return m_bCTRLDown; }
            }
            /// <summary>
            /// Determines if the SHIFT button is current being pressed
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool SHIFTDown
            {
                get { return m_bSHIFTDown; }
            }

            /// <summary>
            /// Determines if the tree lines between nodes should be displayed
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool DrawTreeSeparators
            {
                get { return m_bDrawTreeSeparators; }
                set { m_bDrawTreeSeparators = value; }
            }

            /// <summary>
            /// The Bold font used throughout the TreeListView
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public Font BoldFont
            {
                get { return _boldFont; }
                // Replaced by UpdateThemeColors, which disposes the previous bold font.
                // GetPreferredWidth measures root cell text with it.
                set { _boldFont = value; }
            }

            /// <summary>
            /// Set this to false if bold font is not desired within the Tree
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool UseBoldInTLTree
            {
                get { return _useBoldInTLTree; }
                set { _useBoldInTLTree = value; }
            }

            
            /// <summary>
            /// Added to the cached text height on every read of StandardTextHeight; it is not part
            /// of the cache, so changing it needs no cache reset.
            /// </summary>
            public int NodeYOffset { get; set; }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool AutoTreeNodesUseSquareCollapseButton { get; set; } = true;

            /// <summary>
            /// Updates the DPI setting of the TL to let columns better scale the preferred size of their content
            /// </summary>
            /// <param name="pDpiX"></param>
            /// <param name="pDpiY"></param>
            public void UpdateDPI(float pDpiX, float pDpiY) {
                // Only stores the values; no relayout follows.
                this.m_fDpiX = pDpiX;
                this.m_fDpiY = pDpiY;
            }

            /// <summary>
            /// Add a column
            /// </summary>
            /// <param name="pColumn"></param>
            public void AddColumn(TLColumn pColumn) {
                // Attaches the column, then handles the one-column case: RebuildLocations
                // stretches a lone column to AdjustedWidth - 1, so before a second column arrives
                // the first is cut back to the smaller of its CachedWidth and half the view. With
                // AdjustedWidth 600 and a lone column 599 wide (over 595), it becomes at most 300.
                // No relayout runs here.
                pColumn.AttachTLView(this);
                if (this.m_oColumns.Count == 1 && this.m_oColumns[0].Width > this.AdjustedWidth - 5) {
                    this.m_oColumns[0].Width = Math.Min(this.m_oColumns[0].CachedWidth, this.AdjustedWidth / 2);
                }
                this.m_oColumns.Add(pColumn);
            }

            /// <summary>
            /// Deletes all columns starting from the suppliend start index.
            /// </summary>
            /// <param name="pStartIndex"></param>
            public void DeleteColumns(int pStartIndex) {
                // Removes every column from pStartIndex to the end; a start at or past the count
                // removes nothing. No node is touched here.
                if (pStartIndex < this.m_oColumns.Count) {
                    this.m_oColumns.RemoveRange(pStartIndex, this.m_oColumns.Count - pStartIndex);
                }

                // Goes through ActiveColumnIndex, so a reset also triggers Rebuild(true).
                if (this.m_iActiveColumn >= this.m_oColumns.Count) {
                    this.ActiveColumnIndex = 0;
                }
            }

            /// <summary>
            /// Deletes the column parameter.
            /// </summary>
            /// <param name="pColumn"></param>
            public void DeleteColumn(TLColumn pColumn) {
                // A column not in the list is ignored by List.Remove; no node is touched.
                this.m_oColumns.Remove(pColumn);

                if (this.m_iActiveColumn >= this.m_oColumns.Count) {
                    this.ActiveColumnIndex = 0;
                }
            }

            /// <summary>
            /// In the Auto Grouping mode, the tree items are automatically generated from any additional nodes at the root level
            /// </summary>
            /// <param name="pNode"></param>
            public void AddAutoNode(TLNode pNode) {
                // Only appends and attaches; call Rebuild to regroup and show the row.
                if (this.m_eGroupStyle != GroupStyleEnum.Auto && this.m_eGroupStyle != GroupStyleEnum.AutoTree) {
                    throw new InvalidOperationException("Top Level Nodes only supported in Auto Group Mode");
                }

                this.m_oAutoNodes.Add(pNode);
                pNode.AttachTreeListView(this);
            }

            /// <summary>
            /// Unlike AddAutoNode there is no group-style check, and an index outside 0..Count-1
            /// appends instead of throwing. No rebuild follows.
            /// </summary>
            public void InsertAutoNode(int pIndex, TLNode pNode) {
                if (pIndex >= 0 && pIndex < this.m_oAutoNodes.Count) {
                    this.m_oAutoNodes.Insert(pIndex, pNode);
                }

                else {
                    this.m_oAutoNodes.Add(pNode);
                }

                pNode.AttachTreeListView(this);
            }

            /// <summary>
            /// Maps each root TLTree's Key to its Collapsed flag. Rebuild in Auto style reads this
            /// before clearing m_oNodes, so regenerated groups reopen as they were. ToDictionary
            /// throws if two root trees share a key.
            /// </summary>
            public Dictionary<string, bool> RootNodeExpansionState {
                get {
                    if (m_oNodes == null) return new Dictionary<string, bool>();
                    return m_oNodes.Where(n => n is TLTree).ToDictionary(t => ((TLTree) t).Key, t => t.Collapsed);
                }
            }

            /// <summary>
            /// With no parent the walk starts from the auto nodes, otherwise from pParent's
            /// children. A node is listed when it has children and is expanded, but the walk also
            /// descends into collapsed nodes, so for A(collapsed) &gt; B(expanded) &gt; C the
            /// result is [B].
            /// </summary>
            public List<TLNode> GetExpandedNodes(TLNode pParent = null) {
                List<TLNode> expandedNodes = new List<TLNode>();

                IList<TLNode> children = null;
                
                if (pParent == null) {
                    m_oAutoNodes.Apply(new Action<TLNode>((TLNode node) => {
                        if (node.ChildCount > 0) {
                            if (!node.Collapsed) expandedNodes.Add(node);
                            expandedNodes.AddRange(GetExpandedNodes(node));
                        }
                    }));
                }
                else
                {
                    children = pParent.Children;
                    if (children != null)
                    {
                        foreach (var node in children)
                        {
                            if (node.ChildCount > 0)
                            {
                                if (!node.Collapsed) expandedNodes.Add(node);
                                expandedNodes.AddRange(GetExpandedNodes(node));
                            }
                        }
                    }
                }
                
                return expandedNodes;
            }

            /// <summary>
            /// Clears all of the nodes
            /// </summary>
            /// <param name="pInvalidate"></param>
            public void ClearAutoNodes(bool pInvalidate) {
                // Empties the auto list and the selection, then runs Rebuild, which in the Auto
                // styles clears m_oNodes as well.
                if (this.m_eGroupStyle != GroupStyleEnum.Auto && this.m_eGroupStyle != GroupStyleEnum.AutoTree) {
                    throw new InvalidOperationException("Top Level Nodes only supported in Auto Group Mode");
                }

                this.m_oAutoNodes.Clear();
                this.m_oSelectedNodes.Clear();
                this.Rebuild(pInvalidate);
            }

            /// <summary>
            /// Removes the listed auto node
            /// </summary>
            /// <param name="pNode"></param>
            /// <param name="pInvalidate"></param>
            public bool RemoveAutoNode(TLNode pNode, bool pInvalidate) {
                // When pNode.IsRootNode() holds it leaves the auto list; otherwise it is removed
                // from its parent's children. Rebuild runs only when something was removed, and
                // the selection is left alone.
                if (this.m_eGroupStyle != GroupStyleEnum.Auto && this.m_eGroupStyle != GroupStyleEnum.AutoTree) {
                    throw new InvalidOperationException("Top Level Nodes only supported in Auto Group Mode");
                }


                bool foundInAutoNodes = false;
                if (pNode.IsRootNode()) {
                    foundInAutoNodes = this.m_oAutoNodes.Remove(pNode);
                }

                else {
                    TLNode parentNode = pNode.Parent;
                    if (parentNode != null) foundInAutoNodes = parentNode.RemoveChild(pNode);
                }

                if (foundInAutoNodes) Rebuild(pInvalidate);
                return foundInAutoNodes;
            }

            /// <summary>
            /// In the Manual Grouping mode, creates a node at the root level
            /// </summary>
            /// <param name="pNode"></param>
            public void AddManualNode(TLNode pNode) {
                this.AddManualNode(pNode, false);
            }

            /// <summary>
            /// Attaches and appends pNode to the roots with no group-style check. forceShow unhides
            /// it; otherwise a TLTree with no children is hidden. Neither path rebuilds or relays
            /// out.
            /// </summary>
            public void AddManualNode(TLNode pNode, bool forceShow) {
                pNode.AttachTreeListView(this);
                this.m_oNodes.Add(pNode);
                if (forceShow)
                {
                    pNode.Hidden = false;
                }
                else
                {

                    if (pNode is TLTree && pNode.ChildCount == 0) {
                        pNode.Hidden = true;
                    }
                }
            }

            /// <summary>
            /// Inserts with List.Insert, which throws for an index outside 0..Count. An empty
            /// TLTree is hidden, and there is no forceShow option here.
            /// </summary>
            public void InsertManualNode(int pIndex, TLNode pNode) {
                pNode.AttachTreeListView(this);
                this.m_oNodes.Insert(pIndex, pNode);
                
                if (pNode is TLTree && pNode.ChildCount == 0) {
                    pNode.Hidden = true;
                }
            }

            /// <summary>
            /// Removes all manual nodes
            /// </summary>
            /// <param name="pInvalidate"></param>
            public void ClearManualNodes(bool pInvalidate) {
                // Clears the roots, the selection and the pivot, then runs Rebuild; the cursor
                // node is left as it was.
                this.m_oNodes.Clear();
                this.m_oSelectedNodes.Clear();
                this.m_oPivotNode = null;
                this.Rebuild(pInvalidate);
            }

            /// <summary>
            /// Removes the listed manual node
            /// </summary>
            /// <param name="pNode"></param>
            /// <param name="pInvalidate"></param>
            public void RemoveManualNode(TLNode pNode, bool pInvalidate) {
                // Removes pNode from the roots and from the selection together with all of its
                // descendants, then lays out again without regrouping or resorting. No
                // selection-changed event is raised.
                if (this.m_oNodes.Contains(pNode)) {
                    this.m_oNodes.Remove(pNode);
                }

                if (this.m_oSelectedNodes.Contains(pNode)) {
                    this.m_oSelectedNodes.Remove(pNode);
                }

                this.RemoveChildNodesFromSelected(pNode);

                this.RebuildLocations(pInvalidate);
            }

            /// <summary>
            /// Method to handle deleting child nodes.
            /// </summary>
            /// <param name="pNode"></param>
            private void RemoveChildNodesFromSelected(TLNode pNode) {
                // Depth-first over pNode's subtree, dropping each descendant from the selection.
                foreach (TLNode node in pNode.Children) {
                    if (this.m_oSelectedNodes.Contains(node)) {
                        this.m_oSelectedNodes.Remove(node);
                    }
                    this.RemoveChildNodesFromSelected(node);
                }
            }

            /// <summary>
            /// A property of all the columns
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public List<TLColumn> TLColumns {
                // The setter adopts the caller's list itself; the active index is checked against
                // it only at the next Rebuild.
                get { return m_oColumns; }
                set { m_oColumns = value; }
            }

            /// <summary>
            /// Returns the index of the first visible column
            /// </summary>
            /// <returns></returns>
            internal int FirstVisibleColumn() {
                // With no visible column it returns Count - 1, so an empty list gives -1.
                for (int i = 0; i < this.m_oColumns.Count; i++) {
                    if (this.m_oColumns[i].Visible) {
                        return i;
                    }
                }
                return this.m_oColumns.Count - 1;
            }

            /// <summary>
            /// Returns the index of the last visible column
            /// </summary>
            /// <returns></returns>
            internal int LastVisibleColumn() {
                // With no visible column, or no columns at all, it returns 0.
                for (int i = this.m_oColumns.Count - 1; i >= 0; i--) {
                    if (this.m_oColumns[i].Visible) {
                        return i;
                    }
                }
                return 0;
            }

            /// <summary>
            /// The width of the tree list view with the scrollbar accounted for
            /// </summary>
            public int AdjustedWidth {
                // Subtracts the holder panel's width while it is showing. RebuildLocations toggles
                // that panel, so this value can change during a layout pass.
                get { return this.Width - (this.panelVScrollBarHolder.Visible ? this.panelVScrollBarHolder.Width : 0); }
            }

            /// <summary>
            /// The height of the tree list view with the scrollbar accounted for
            /// </summary>
            public int AdjustedHeight {
                // Height minus the horizontal bar when it is shown; the header is not subtracted.
                get { return this.Height - (this.hScrollBar.Visible ? this.hScrollBar.Height : 0); }
            }

            public int PreferredHeight {
                // Total height of the header plus all laid-out rows from the last
                // RebuildLocations, or -1 before the first one.
                get { return this.m_iPreferredHeight; }
            }

            /// <summary>
            /// Gets or sets the width of a column
            /// </summary>
            /// <param name="pIndex"></param>
            /// <param name="pWidth"></param>
            /// <param name="pVisible"></param>
            public void SetColumnProperties(int pIndex, int pWidth, bool pVisible) {
                // Indexes outside the list are ignored; no relayout follows.
                if (pIndex >= 0 && pIndex < this.m_oColumns.Count) {
                    this.m_oColumns[pIndex].Width = pWidth;
                    this.m_oColumns[pIndex].Visible = pVisible;
                }
            }
            #endregion

            #region Properties

            /// <summary>
            /// Boolean to indicate if the cells should wordwrap. false indicates no wordwrap
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool WordWrap {
                get { return m_bWordWrap; }
                set {
                    // Relayout runs only on an actual change.
                    if (this.m_bWordWrap != value) {
                        this.m_bWordWrap = value;
                        this.RebuildLocations(true);
                    }
                }
            }

            /// <summary>
            /// The vertical scrollbar for the tree list view
            /// </summary>
            public ScrollBar VScrollBar {
                get { return this.vScrollBar; }
            }

            /// <summary>
            /// The vertical scroll offset.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public int VScrollOffset {
                get { return this.m_iVScrollOffset; }
                set {
                    // Only repaints; vScrollBar.Value is not moved to match the new offset.
                    if (this.m_iVScrollOffset != value) {
                        this.m_iVScrollOffset = value;
                        this.Invalidate();
                    }
                }
            }

            /// <summary>
            /// The horizontal scroll offset.
            /// </summary>
            public int HScrollOffset {
                // Read-only; changed by the horizontal bar's Scroll handler and clamped by
                // RebuildLocations.
                get { return this.m_iHScrollOffset; }
            }

            /// <summary>
            /// Determines if filtering is enabled or not.  If the tlview includes any
            /// filterable tlsubitems, this should be true
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool FilteringEnabled {
                get { return m_bFilteringEnabled; }
                set { m_bFilteringEnabled = value; }
            }

            /// <summary>
            /// Adds a column to the dictionary of columns which can be sorted if subsorting if enabled.
            /// </summary>
            /// <param name="key"></param>
            public void AddSortableColumn(string key)
            {
                // Null or empty keys are ignored, and the set drops duplicates. Takes effect at
                // the next rebuild or sort-direction flip.
                if (!string.IsNullOrEmpty(key))
                    m_oSubsortableColumns.Add(key);
            }

            /// <summary>
            /// Gets or sets the index of the highlight column
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public int HighlightColumnIndex
            {
                get { return _highlightColumnIndex; }
                set
                {
                    // A value equal to the stored index returns early. Others are clamped into -1
                    // through the last index, so with three columns 7 becomes 2 and -5 becomes -1,
                    // and Rebuild(true) follows.
                    if (_highlightColumnIndex == value)
                        return;
                    if (value >= this.m_oColumns.Count)
                    {
                        _highlightColumnIndex = this.m_oColumns.Count - 1;
                    }
                    else if (value < -1)
                    {
                        _highlightColumnIndex = -1;
                    }
                    else
                    {
                        _highlightColumnIndex = value;
                    }
                    Rebuild(true);
                }
            }

            /// <summary>
            /// Gets or sets the index of the active column
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public int ActiveColumnIndex {
                get { return this.m_iActiveColumn; }
                set {
                    // Clamped into 0 through Count - 1, with 0 for an empty list: with three
                    // columns 5 becomes 2 and -1 becomes 0. The sort direction is not reset here,
                    // and Rebuild(true) regroups by the new column.
                    if (this.m_iActiveColumn == value) {
                        return;
                    }
                    if (value >= this.m_oColumns.Count) {
                        this.m_iActiveColumn = Math.Max(0, this.m_oColumns.Count - 1);
                    }
                    else if (value < 0) {
                        this.m_iActiveColumn = 0;
                    }
                    else {
                        this.m_iActiveColumn = value;
                    }
                    this.Rebuild(true);
                }
            }

            /// <summary>
            /// Gets or sets the active column
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public TLColumn ActiveColumn {
                get {
                    if (this.m_oColumns.Count == 0) {
                        return null;
                    }
                    // Null when there are no columns; otherwise the column at the active index.
                    return this.m_oColumns[this.m_iActiveColumn];
                }
                set {
                    // Null is ignored. A column not in the list gives IndexOf -1, which the index
                    // setter clamps to 0.
                    if (value != null) {
                        this.ActiveColumnIndex = this.m_oColumns.IndexOf(value);
                    }
                }
            }

            /// <summary>
            /// The direction of sorting
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool SortDirection {
                // When false, the Auto-style rebuilds reverse the sorted groups after sorting
                // them. Clicking the active column's header flips it, and clicking another column
                // sets it back to true.
                get { return m_bSortDirection; }
            }

            /// <summary>
            /// All nodes contained within the TreeListView
            /// </summary>
            public IEnumerable<TLNode> AllNodes
            {
                get
                {
                    // Lazy pre-order walk over the roots and all their descendants, collapsed and
                    // hidden ones included. Auto nodes that no root contains are not reached, and
                    // changing m_oNodes during the enumeration makes the list enumerator throw.
                    foreach(var node in m_oNodes)
                    foreach(var subnode in GetAllNodes(node))
                        yield return subnode;
                }
            }

            private IEnumerable<TLNode> GetAllNodes(TLNode root)
            {
                // Yields the node itself first, then each child's subtree in child order.
                yield return root;

                foreach (var node in root.Children)
                foreach (var subnode in GetAllNodes(node))
                    yield return subnode;
            }

            /// <summary>
            /// Get all leaf nodes in the TreeListView; an element without children or a child node
            /// </summary>
            public IEnumerable<TLNode> LeafNodes
            {
                get
                {
                    // Lazy walk yielding only childless nodes, in the same left-to-right order as
                    // AllNodes.
                    foreach (var node in m_oNodes)
                    foreach (var subnode in GetLeafNodes(node))
                        yield return subnode;
                }
            }

            private IEnumerable<TLNode> GetLeafNodes(TLNode root)
            {
                // A node with children is never yielded itself; only its childless descendants
                // are.
                if (root.ChildCount == 0)
                    yield return root;
                else
                foreach (var node in root.Children)
                    foreach (var subnode in GetLeafNodes(node))
                        yield return subnode;
            }

            /// <summary>
            /// All the auto nodes
            /// </summary>
            public ListThreadSafe<TLNode> AutoNodes {
                // The live list; edits made through it need a Rebuild to appear.
                get { return this.m_oAutoNodes; }
            }

            /// <summary>
            /// All the manual nodes
            /// </summary>
            public List<TLNode> Nodes {
                // The live root list. In the Auto styles it holds the generated groups and is
                // replaced on each rebuild.
                get { return this.m_oNodes; }
            }

            /// <summary>
            /// The selected node.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public TLNode SelectedNode {
                get {
                    // First entry of the ordered selection, or null when nothing is selected.
                    if (this.m_oSelectedNodes.Count == 0) {
                        return null;
                    }
                    return this.m_oSelectedNodes[0];
                }
                set {
                    // Routed through SetSelectedNode as ChangeMethodEnum.Unknown, so the repaint
                    // is deferred with Invalidate.
                    this.SetSelectedNode(value, ChangeMethodEnum.Unknown);
                }
            }

            /// <summary>
            /// Changed the selected node with information on how the change happened.  Typically
            /// we would want to do use SelectedNode because that change is method agnostic but some
            /// cases require that knowledge
            /// </summary>
            /// <param name="pNode"></param>
            /// <param name="pMethod"></param>
            private void SetSelectedNode(TLNode pNode, ChangeMethodEnum pMethod) {
                // With tree selection allowed, a TLTree selects itself and its direct children
                // through SelectTreeNode. Otherwise pivot and cursor move to pNode and tree mode
                // ends before the early exits below, so even a call that changes nothing
                // re-anchors shift ranges.
                if (m_bAllowTreeSelection && pNode is TLTree) {
                    this.SelectTreeNode(pNode as TLTree);
                    return;
                }

                this.m_oPivotNode = pNode;
                this.m_oCursorNode = pNode;
                this.m_bTreeSelected = false;

                // pNode is already the only selected node, so there is nothing to change and no
                // event; the same holds when clearing an empty selection.
                if (this.m_oSelectedNodes.Count == 1 && this.m_oSelectedNodes[0] == pNode) {
                    return;
                }
                if (this.m_oSelectedNodes.Count == 0 && pNode == null) {
                    return;
                }

                // Replaces the whole selection with pNode, or leaves it empty for null.
                this.m_oSelectedNodes.Clear();
                if (pNode != null) {
                    this.m_oSelectedNodes.Add(pNode);
                }

                // Reached only when the selection really changed.
                this.DoSelectedNodesChanged(pMethod);
            }

            /// <summary>
            /// The Pivot node, or the first node where the shift key is pressed
            /// </summary>
            public TLNode PivotNode { get { return m_oPivotNode; } }

            /// <summary>
            /// The selected nodes.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public List<TLNode> SelectedNodes {
                get { return this.m_oSelectedNodes; }
            }

            public List<TLNode> GetChildNodesRecursive(TLNode pParentNode, bool pIncludeGroupNodes) {
                // Pre-order list of pParentNode and its descendants. Nodes with a GroupTag are
                // left out unless pIncludeGroupNodes is true, but their descendants are still
                // visited either way.
                List<TLNode> aList = new List<TLNode>();
                if (pParentNode.GroupTag == null || pIncludeGroupNodes) {
                    aList.Add(pParentNode);
                }
                foreach (TLNode aNode in pParentNode.Children) {
                    aList.AddRange(this.GetChildNodesRecursive(aNode, pIncludeGroupNodes));
                }
                return aList;
            }

            public List<TLNode> GetSelectedNodesRecursive(TLNode pParentNode, bool pIncludeGroupNodes) {
                // Keeps the pre-order of GetChildNodesRecursive, filtered down to nodes that are
                // selected.
                List<TLNode> aList = this.GetChildNodesRecursive(pParentNode, pIncludeGroupNodes);
                List<TLNode> retList = new List<TLNode>();
                foreach (TLNode aNode in aList) {
                    if (this.m_oSelectedNodes.Contains(aNode)) {
                        retList.Add(aNode);
                    }
                }
                return retList;
            }

            /// <summary>
            /// A boolean property which determines if the top level nodes should be sorted or not
            /// </summary>
            public bool SortItems { get; set; }

            /// <summary>
            /// A boolean property which determines if the child nodes should be sorted or not
            /// </summary>
            public bool SortChildren { get; set; }

            /// <summary>
            /// A property for the sorting function used when sorting child nodes
            /// </summary>
            public Comparison<ATLSubItem> ChildrenSortComparison { get; set; }

            /// <summary>
            /// Orders the generated groups in the Auto styles; when it is null NodeComparer is
            /// used.
            /// </summary>
            public Comparison<TLNode> AutoNodeComparison { get; set; }

            /// <summary>
            /// A boolean property which determines if the nodes with no children should displayed or not
            /// </summary>
            public bool ShowNodesWithNoChildren { get; set; }
            #endregion

            public void DeselectAll() {
                // Does nothing and raises no event when the selection is already empty; the cursor
                // node is kept either way.
                if (this.m_oSelectedNodes.Count > 0) {
                    this.m_oSelectedNodes.Clear();
                    this.m_oPivotNode = null;
                    this.DoSelectedNodesChanged(ChangeMethodEnum.Unknown);
                }
            }

            /// <summary>
            /// The cursor node. The cusor node is the location (think caret) of the current
            /// shift key operations when the user is pressing shift+arror keys.
            /// </summary>
            public TLNode CursorNode {
                get { return this.m_oCursorNode; }
            }

            public void UpdateSelectedNodes(List<TLNode> pNodes, bool pFireEvents) {
                // The list passed in becomes the selection list itself and is sorted in place, so
                // the caller's list is reordered and later edits to it change the selection. Null
                // starts a new empty list. Without pFireEvents there is neither an event nor a
                // repaint, and pivot, cursor and tree mode stay as they were.
                if (pNodes == null) {
                    this.m_oSelectedNodes = new List<TLNode>();
                }
                else {
                    this.m_oSelectedNodes = pNodes;
                    this.SortSelectedNodes();
                }

                if (pFireEvents) {
                    this.DoSelectedNodesChanged(ChangeMethodEnum.Unknown);
                }
            }

            public void UpdateSelectedNode(TLNode pNode, bool pFireEvents) {
                // Null clears the selection and leaves tree mode; a node not yet selected is added
                // and the list resorted; an already selected node changes nothing. The event still
                // fires when requested, even when nothing changed.
                if (pNode == null) {
                    this.m_oSelectedNodes.Clear();
                    this.m_bTreeSelected = false;
                }
                else if (!this.m_oSelectedNodes.Contains(pNode)) {
                    this.m_oSelectedNodes.Add(pNode);
                    this.SortSelectedNodes();
                }

                if (pFireEvents) {
                    this.DoSelectedNodesChanged(ChangeMethodEnum.Unknown);
                }
            }

            public void UnselectNode(TLNode pNode, bool pFireEvents) {
                // Only a node that is currently selected is removed, and only then can the event
                // fire.
                if (pNode != null && this.m_oSelectedNodes.Contains(pNode)) {
                    this.m_oSelectedNodes.Remove(pNode);

                    if (pFireEvents) {
                        this.DoSelectedNodesChanged(ChangeMethodEnum.Unknown);
                    }
                }
            }

            /// <summary>
            /// Selects the tree and adds the tree children to the selected
            /// </summary>
            /// <param name="pTree"></param>
            private void SelectTreeNode(TLTree pTree)
            {
                // Replaces the selection with pTree and its direct children and makes pTree both
                // pivot and cursor.
                this.m_oSelectedNodes.Clear();
                this.m_oPivotNode = pTree;
                this.m_oCursorNode = pTree;
                this.AddSelectedTreeNodeHelper(pTree);
                this.SortSelectedNodes();
                this.DoSelectedNodesChanged(ChangeMethodEnum.Unknown);
            }

            private void AddSelectedTreeNodeHelper(TLTree pTree) {
                // On entering tree mode, each node already selected is re-added through
                // AddSelectedNodeHelper, which then expands it to its enclosing tree. A copy is
                // iterated because that helper appends to the list. From SelectTreeNode the list
                // is already empty, so this loop adds nothing there.
                if (!this.m_bTreeSelected) {
                    this.m_bTreeSelected = true;
                    foreach (TLNode node in new List<TLNode>(this.m_oSelectedNodes)) {
                        this.AddSelectedNodeHelper(node);
                    }
                }

                // The tree itself is added once, even when it was already present.
                if (!m_oSelectedNodes.Contains(pTree)) this.m_oSelectedNodes.Add(pTree);

                // Only direct children are added; grandchildren stay unselected.
                foreach (TLNode child in pTree.Children) {
                    if (!m_oSelectedNodes.Contains(child)) this.m_oSelectedNodes.Add(child);
                }
                this.m_bTreeSelected = true;
            }

            private void AddSelectedNodeHelper(TLNode pNode) {
                // Tree mode applies once trees are selectable and either tree mode is already on
                // or pNode is itself a TLTree. A non-tree node then selects its nearest TLTree
                // ancestor together with that tree's direct children; with no such ancestor
                // nothing is added.
                if (m_bAllowTreeSelection && (this.m_bTreeSelected || pNode is TLTree)) {
                    if (pNode is TLTree) {
                        this.AddSelectedTreeNodeHelper(pNode as TLTree);
                    }
                    else {
                        TLNode parent = pNode.Parent;
                        while (!(parent is TLTree) && parent != null) {
                            parent = parent.Parent;
                        }

                        if (parent != null) {
                            this.AddSelectedTreeNodeHelper(parent as TLTree);
                        }
                    }
                }

                else {
                    // Outside tree mode the node is added once and duplicates are skipped.
                    if (!this.m_oSelectedNodes.Contains(pNode)) {
                        this.m_oSelectedNodes.Add(pNode);
                    }
                }
            }

            private void RemoveSelectedNodeHelper(TLNode pNode) {
                // In tree mode the whole enclosing tree is removed: the nearest TLTree at or above
                // pNode and its direct children. With no TLTree above pNode, nothing is removed.
                if (this.m_bTreeSelected) {
                    TLTree tree = pNode as TLTree;
                    if (tree == null) {
                        TLNode parent = pNode.Parent;
                        while (!(parent is TLTree) && parent != null) {
                            parent = parent.Parent;
                        }

                        tree = parent as TLTree;
                    }

                    if (tree != null) {
                        if (this.m_oSelectedNodes.Contains(tree)) {
                            this.m_oSelectedNodes.Remove(tree);
                        }
                        foreach (TLNode child in tree.Children) {
                            if (this.m_oSelectedNodes.Contains(child)) {
                                this.m_oSelectedNodes.Remove(child);
                            }
                        }
                    }
                }

                else {
                    if (this.m_oSelectedNodes.Contains(pNode)) {
                        this.m_oSelectedNodes.Remove(pNode);
                    }
                }
            }

            /// <summary>
            /// Method to select a node and track it for shift operations
            /// </summary>
            /// <param name="pNode"></param>
            /// <param name="pCtrlDown"></param>
            /// <param name="pShiftDown"></param>
            /// <param name="pMethod"></param>
            internal void ProcessSelectNode(TLNode pNode, bool pCtrlDown, bool pShiftDown, ChangeMethodEnum pMethod) {
                // Null is ignored. Shift with no pivot behaves as a plain click. Shift alone
                // replaces the selection with the range, and shift with ctrl adds the range to it.
                // Ctrl alone toggles pNode and makes it the pivot. The cursor follows pNode in
                // each of these cases, and with no modifier SetSelectedNode does the work.
                if (pNode == null) {
                    return;
                }

                if (pCtrlDown || pShiftDown) {
                    if (pShiftDown) {
                        if (this.m_oPivotNode == null) {
                            this.SetSelectedNode(pNode, pMethod);
                            return;
                        }

                        // Shift without ctrl starts the range from an empty selection and leaves
                        // tree mode; with ctrl the range is added to what is already selected.
                        if (!pCtrlDown) {
                            this.m_oSelectedNodes.Clear();
                            this.m_bTreeSelected = false;
                        }

                        if (this.m_oPivotNode == pNode) {
                            this.AddSelectedNodeHelper(this.m_oPivotNode);
                        }

                        else if (this.m_oPivotNode.Index < pNode.Index) {
                            // The direction comes from comparing Index values, then the walk steps
                            // over non-hidden rows from the pivot until it meets pNode. With the
                            // pivot at Index 2, pNode at 5 and rows 3 and 4 visible, rows 2, 3 and
                            // 4 are added and then 5.
                            for (TLNode node = this.m_oPivotNode; node != pNode; node = this.GetNextNonHiddenNode(node)) {
                                this.AddSelectedNodeHelper(node);
                            }
                            this.AddSelectedNodeHelper(pNode);
                        }
                        else {
                            for (TLNode node = this.m_oPivotNode; node != pNode; node = this.GetPrevNonHiddenNode(node)) {
                                this.AddSelectedNodeHelper(node);
                            }
                            this.AddSelectedNodeHelper(pNode);
                        }
                    }

                    else if (pCtrlDown) {
                        // A ctrl-click becomes the new anchor, so a following shift-click ranges
                        // from it.
                        this.m_oPivotNode = pNode;
                        if (this.m_oSelectedNodes.Contains(pNode)) {
                            this.RemoveSelectedNodeHelper(pNode);
                        }
                        else {
                            this.AddSelectedNodeHelper(pNode);
                        }
                    }

                    // Both modifier paths end by moving the cursor and resorting before the event
                    // is raised below.
                    this.m_oCursorNode = pNode;
                    this.SortSelectedNodes();
                }

                else {
                    this.SetSelectedNode(pNode, pMethod);
                    return;
                }

                this.DoSelectedNodesChanged(pMethod);
            }

            /// <summary>
            /// Sorts the selected nodes by index
            /// </summary>
            private void SortSelectedNodes() {
                // List.Sort with no comparer uses TLNode's default comparison.
                this.m_oSelectedNodes.Sort();
            }

            #region Private/Internal Methods
            private void TLView_FontChanged(object sender, EventArgs e) {
                // -1 marks the cached height stale; StandardTextHeight measures again on its next
                // read.
                this.m_iStandardTextHeight = -1;
                this.RebuildLocations(true);
            }

            /// <summary>
            /// Gets or sets if filtering is enabled.
            /// </summary>
            public bool FilterEnabled {
                get { return this.m_bFilterEnabled; }
                set {
                    // Rebuilds even when the value did not change.
                    this.m_bFilterEnabled = value;
                    this.Rebuild(true);
                }
            }

            /// <summary>
            /// The height of the filter buttons
            /// </summary>
            public int FilterHeight {
                get {
                    // The filter strip sits at the top of the header: presses above FilterHeight
                    // go to the filters and presses below it to the captions. It is zero when
                    // filtering is off.
                    if (!this.FilterEnabled) {
                        return 0;
                    }
                    return FormsUtil.ScaleUIHiRes(35);
                }
            }

            /// <summary>
            /// The full height of the header including the filter coulmn
            /// </summary>
            public int FullHeaderHeight {
                get {
                    // With filtering on this is twice the scaled 35 pixels: one band for filters
                    // and one for captions.
                    return this.HeaderHeight + this.FilterHeight;
                }
            }

            /// <summary>
            /// The height of the header
            /// </summary>
            public int HeaderHeight {
                get {
                    return FormsUtil.ScaleUIHiRes(35);
                }
            }

            /// <summary>
            /// The standard text height
            /// </summary>
            public int StandardTextHeight {
                get {
                    // Measured once from the current font and cached until TLView_FontChanged
                    // resets it.
                    if (m_iStandardTextHeight == -1) {
                        m_iStandardTextHeight = Mirilix.Core.Utilities.UI.Support.DrawingUtil.GetStandardTextHeight(this.Font);
                    }
                    return m_iStandardTextHeight + this.NodeYOffset;
                }
            }

            /// <summary>
            /// The standard tree offset
            /// </summary>
            public int StandardTreeOffset {
                get {
                    // Room for two collapse buttons plus a spacer. It is passed to every root's
                    // BuildLocations, and the same width marks the collapse-all hot spot at the
                    // left of the first visible header.
                    return Mirilix.Core.Utilities.UI.Support.DrawingUtil.COLLAPSE_BUTTON_SIZE * 2 + Mirilix.Core.Utilities.UI.Support.DrawingUtil.BUTTON_SPACER;
                }
            }

            /// <summary>
            /// Turns rebuild off so that it doesn't perform it's re-work until ResumeRebuild is called.
            /// </summary>
            public void SuspendRebuild()
            {
                // Within this class only Rebuild and RebuildAsync check the flag; RebuildLocations
                // and direct sorts still run. There is no nesting count, so one ResumeRebuild
                // undoes any number of suspends.
                RebuildSuspended = true;
            }

            /// <summary>
            /// If previously disabled, resumes rebuilding.
            /// </summary>
            public void ResumeRebuild()
            {
                // Resuming does not rebuild by itself; call Rebuild afterwards to catch up.
                RebuildSuspended = false;
            }

            public bool RebuildSuspended { get; private set; }

            public void RestoreRootNodeExpansionState(Dictionary<string, bool> rootNodeExpansionState) {
                // Applies saved flags to root TLTree rows whose Key is present; other roots keep
                // their state. No relayout follows.
                foreach (TLTree treeNode in m_oNodes.Where(n => n is TLTree)) {
                    bool collapseState;
                    if (rootNodeExpansionState.TryGetValue(treeNode.Key, out collapseState)) {
                        treeNode.Collapsed = collapseState;
                    }
                }
            }

            /// <summary>
            /// Rebuilds all nodes and locations
            /// </summary>
            /// <param name="pInvalidate"></param>
            public void Rebuild(bool pInvalidate)
            {
                // Regroups or resorts the roots according to GroupStyle and then lays everything
                // out; while suspended it does nothing at all.
                if (RebuildSuspended)
                    return;

                // a check to see if the current column index is still valid
                if (m_iActiveColumn >= m_oColumns.Count)
                {
                    m_iActiveColumn = 0;
                }

                System.Comparison<TLNode> comparison;

                switch (m_eGroupStyle)
                {
                    case GroupStyleEnum.AutoTree:
                        // Each pass starts from an empty root list and fresh groups; unlike the
                        // Auto style, collapse state from the previous groups is not restored
                        // here.
                        m_oNodes.Clear();
                        Dictionary<string, TLNode> autoTreeStringKeyToMenu = new Dictionary<string, TLNode>();
                        Stack<TLNode> treeNodeStack = new Stack<TLNode>();

                        // Walks the auto nodes and their descendants with an explicit stack
                        // instead of recursion.
                        this.m_oAutoNodes.Apply(node => treeNodeStack.Push(node));
                        while (treeNodeStack.Any())
                        {
                            TLNode node = treeNodeStack.Pop();
                            ATLSubItem subItem = node.GetSubItem(m_iActiveColumn);
                            if (subItem != null )
                            {
                                string key;
                                // A node whose active-column caption is non-empty joins the group
                                // for that caption, and the continue below skips its children. A
                                // node with no sub-item there or an empty caption is not grouped;
                                // its children are pushed and may be grouped instead. A node with
                                // no caption whose descendants have none either never appears.
                                if (!String.IsNullOrEmpty(key = subItem.GetCaptionString()))
                                {
                                    TLNode treeNode = null;
                                    if (autoTreeStringKeyToMenu.TryGetValue(key, out treeNode))
                                    {
                                        treeNode.AddChild(node);
                                    }
                                    else
                                    {
                                        // A new group: a TLTree keyed by the caption, whose first
                                        // sub-item is a clone of the member's active-column cell.
                                        treeNode = new TLTree(key, AutoTreeNodesUseSquareCollapseButton);
                                        treeNode.AttachTreeListView(this);

                                        var treeSubItem = subItem.Clone();

                                        // Group rows are single-line, and with ShowTotals on their
                                        // cloned cells show a child count.
                                        if (treeSubItem is TLSubItemTextbox)
                                        {
                                            (treeSubItem as TLSubItemTextbox).Multiline = false;
                                        }

                                        if (this.m_bShowTotals)
                                            treeSubItem.ShowChildCount = true;

                                        treeNode.AddSubItem(treeSubItem);

                                        // Clones of the first member's ShowInTree cells fill the
                                        // group row at their own column index. Later members never
                                        // change the group row.
                                        for (int k = 0; k < m_oColumns.Count; k++)
                                        {
                                            ATLSubItem presentSubItem = node.GetSubItem(k);
                                            if (presentSubItem != null)
                                            {
                                                if (presentSubItem.ShowInTree)
                                                {
                                                    var clonedSubItem = presentSubItem.Clone();
                                                    if (clonedSubItem is TLSubItemTextbox)
                                                    {
                                                        (clonedSubItem as TLSubItemTextbox).Multiline = false;
                                                    }
                                                    if (this.m_bShowTotals)
                                                        clonedSubItem.ShowChildCount = true;

                                                    treeNode.SetSubItemAtIndex(k, clonedSubItem);
                                                }
                                            }
                                        }

                                        // Brings the group row to one slot per column so index
                                        // lookups by column stay in range.
                                        treeNode.PadNullItems(m_oColumns.Count);

                                        treeNode.AddChild(node);
                                        // Registered under its caption so later nodes with the
                                        // same caption join this group.
                                        autoTreeStringKeyToMenu.Add(key, treeNode);
                                    }
                                    continue;
                                }
                            }
                            foreach (TLNode child in node.Children)
                            {
                                treeNodeStack.Push(child);
                            }
                        }
                        m_oNodes.AddRange(autoTreeStringKeyToMenu.Values);
                        // Sorts each group's members by the active column in the current direction
                        // when that column's key was registered with AddSortableColumn.
                        if (m_oSubsortableColumns.Contains(m_oColumns[m_iActiveColumn].Key))
                        {
                            foreach (var node in m_oNodes)
                            {
                                var treeNode = node as TLTree;
                                if (treeNode != null)
                                {
                                    treeNode.Sort(m_iActiveColumn, m_bSortDirection);
                                }
                            }
                        }
                        // Groups are ordered by AutoNodeComparison when set, otherwise by
                        // NodeComparer.
                        comparison = this.AutoNodeComparison ?? NodeComparer;

                        m_oNodes.Sort(comparison);
                        // A descending sort reverses the sorted order, so [a, b, c] becomes [c, b,
                        // a].
                        if (!m_bSortDirection) {
                            m_oNodes.Reverse();
                        }
                        break;

                    case GroupStyleEnum.Auto:
                        // Captured before the clear below, because RootNodeExpansionState reads
                        // the current roots.
                        Dictionary<string, bool> expandedState = RootNodeExpansionState;
                        m_oNodes.Clear();
                        Dictionary<string, TLNode> stringKeyToMenu = new Dictionary<string, TLNode>();
                        // Unlike AutoTree, only top-level auto nodes are examined; their children
                        // are never grouped on their own.
                        for (int i = 0; i < m_oAutoNodes.Count; i++)
                        {
                            TLNode node = m_oAutoNodes[i];
                            ATLSubItem subItem = node.GetSubItem(m_iActiveColumn);

                            if (subItem != null)
                            {
                                string key = subItem.GetCaptionString();
                                // An empty or null caption groups under the literal key [Empty]; a
                                // node with no sub-item in the active column is left out of the
                                // view entirely.
                                if (key == null || key == "")
                                {
                                    key = "[Empty]";
                                }
                                TLNode treeNode = null;
                                if (stringKeyToMenu.TryGetValue(key, out treeNode))
                                {
                                    treeNode.AddChild(node);
                                }
                                else
                                {
                                    treeNode = new TLTree(key, AutoTreeNodesUseSquareCollapseButton);
                                    treeNode.AttachTreeListView(this);

                                    var treeSubItem = subItem.Clone();
                                    if (treeSubItem is TLSubItemTextbox)
                                    {
                                        (treeSubItem as TLSubItemTextbox).Multiline = false;
                                    }
                                    if (this.m_bShowTotals)
                                        treeSubItem.ShowChildCount = true;

                                    treeNode.AddSubItem(treeSubItem);

                                    for (int k = 0; k < m_oColumns.Count; k++)
                                    {
                                        ATLSubItem presentSubItem = node.GetSubItem(k);
                                        if (presentSubItem != null)
                                        {
                                            if (presentSubItem.ShowInTree)
                                            {
                                                var clonedSubItem = presentSubItem.Clone();
                                                if (clonedSubItem is TLSubItemTextbox)
                                                {
                                                    (clonedSubItem as TLSubItemTextbox).Multiline = false;
                                                }
                                                if (this.m_bShowTotals)
                                                    clonedSubItem.ShowChildCount = true;

                                                treeNode.SetSubItemAtIndex(k, clonedSubItem);
                                            }
                                        }
                                    }

                                    treeNode.PadNullItems(m_oColumns.Count);

                                    treeNode.AddChild(node);

                                    // A group whose key existed before the rebuild gets its former
                                    // collapse state back.
                                    if (expandedState.TryGetValue(key, out bool collapseState))
                                        treeNode.SetCollapse(collapseState);

                                    stringKeyToMenu.Add(key, treeNode);
                                }
                            }
                        }
                        m_oNodes.AddRange(stringKeyToMenu.Values);
                        if (m_oSubsortableColumns.Contains(m_oColumns[m_iActiveColumn].Key))
                        {
                            foreach (var node in m_oNodes)
                            {
                                var treeNode = node as TLTree;
                                if (treeNode != null)
                                {
                                    treeNode.Sort(m_iActiveColumn, m_bSortDirection);
                                }
                            }
                        }
                        comparison = this.AutoNodeComparison ?? NodeComparer;

                        m_oNodes.Sort(comparison);
                        if (!m_bSortDirection)
                        {
                            m_oNodes.Reverse();
                        }
                        break;

                    case GroupStyleEnum.Manual:
                        // we need to store the subitems so that they aren't removed from their parents
                        //  when we set the manual nodes to null
                        List<ATLSubItem> subItems = new List<ATLSubItem>();
                        // Each root contributes its active-column cell, so every root needs one
                        // whose Parent is that root; sorting the cells then orders the roots.
                        foreach (TLNode node in m_oNodes)
                        {
                            ATLSubItem subItem = node.GetSubItem(m_iActiveColumn);
                            subItems.Add(subItem);
                        }

                        if (SortItems)
                        {
                            // When set, ChildrenSortComparison orders the roots here; without it
                            // the cells' default comparison decides. SortDirection is not applied
                            // in this style.
                            if (ChildrenSortComparison != null)
                            {
                                subItems.Sort(ChildrenSortComparison);
                            }
                            else
                            {
                                subItems.Sort();
                            }
                        }
                        m_oNodes.Clear();
                        foreach (ATLSubItem subItem in subItems)
                        {
                            // Each cell's Parent restores its row, now in sorted order.
                            m_oNodes.Add(subItem.Parent);
                        }
                        // When enabled, each root then sorts its own children through
                        // SortChildren.
                        if (SortChildren)
                        {
                            foreach (TLNode manualNode in m_oNodes)
                            {
                                manualNode.SortChildren();
                            }
                        }
                        break;
                }

                // Layout runs for every style, so callers do not need a separate RebuildLocations
                // after Rebuild.
                RebuildLocations(pInvalidate);
            }

            /// <summary>
            /// rebuilds all nodes and locations async
            /// </summary>
            /// <param name="pInvalidate"></param>
            public async Task RebuildAsync(bool pInvalidate, CancellationToken pCancelToken = default(CancellationToken)) {
                // Same grouping as Rebuild, but done on a thread-pool task that builds a separate
                // list; m_oNodes itself is not changed until the result is swapped in after the
                // await.
                if (RebuildSuspended)
                    return;

                // a check to see if the current column index is still valid
                if (m_iActiveColumn >= m_oColumns.Count) {
                    m_iActiveColumn = 0;
                }

                // Task.Run given a token that is already cancelled produces a cancelled task, and
                // awaiting it throws OperationCanceledException; a cancellation noticed inside the
                // work returns null instead.
                List<TLNode> buildNodes = await Task.Run(() => {
                    List<TLNode> asyncNodes = new List<TLNode>();
                    switch (m_eGroupStyle) {
                        case GroupStyleEnum.AutoTree:
                            Dictionary<string, TLNode> autoTreeStringKeyToMenu = new Dictionary<string, TLNode>();
                            Stack<TLNode> treeNodeStack = new Stack<TLNode>();

                            this.m_oAutoNodes.Apply(node => treeNodeStack.Push(node));
                            while (treeNodeStack.Any()) {
                                // Checked at every loop step so a cancelled rebuild stops early
                                // rather than finishing the grouping.
                                if (pCancelToken.IsCancellationRequested) return null;
                                TLNode node = treeNodeStack.Pop();
                                ATLSubItem subItem = node.GetSubItem(m_iActiveColumn);
                                if (subItem != null) {
                                    string key;
                                    if (!String.IsNullOrEmpty(key = subItem.GetCaptionString())) {
                                        TLNode treeNode = null;
                                        if (autoTreeStringKeyToMenu.TryGetValue(key, out treeNode)) {
                                            treeNode.AddChild(node);
                                        }
                                        else {
                                            treeNode = new TLTree(key, AutoTreeNodesUseSquareCollapseButton);
                                            treeNode.AttachTreeListView(this);

                                            var treeSubItem = subItem.Clone();

                                            if (treeSubItem is TLSubItemTextbox) {
                                                (treeSubItem as TLSubItemTextbox).Multiline = false;
                                            }

                                            if (this.m_bShowTotals)
                                                treeSubItem.ShowChildCount = true;

                                            treeNode.AddSubItem(treeSubItem);

                                            for (int k = 0; k < m_oColumns.Count; k++) {
                                                if (pCancelToken.IsCancellationRequested) return null;
                                                ATLSubItem presentSubItem = node.GetSubItem(k);
                                                if (presentSubItem != null) {
                                                    if (presentSubItem.ShowInTree) {
                                                        var clonedSubItem = presentSubItem.Clone();
                                                        if (clonedSubItem is TLSubItemTextbox) {
                                                            (clonedSubItem as TLSubItemTextbox).Multiline = false;
                                                        }
                                                        if (this.m_bShowTotals)
                                                            clonedSubItem.ShowChildCount = true;

                                                        treeNode.SetSubItemAtIndex(k, clonedSubItem);
                                                    }
                                                }
                                            }

                                            treeNode.PadNullItems(m_oColumns.Count);

                                            treeNode.AddChild(node);
                                            autoTreeStringKeyToMenu.Add(key, treeNode);
                                        }
                                        continue;
                                    }
                                }
                                foreach (TLNode child in node.Children) {
                                    treeNodeStack.Push(child);
                                }
                            }
                            asyncNodes.AddRange(autoTreeStringKeyToMenu.Values);
                            if (m_oSubsortableColumns.Contains(m_oColumns[m_iActiveColumn].Key)) {
                                foreach (var node in asyncNodes) {
                                    if (pCancelToken.IsCancellationRequested) return null;
                                    var treeNode = node as TLTree;
                                    if (treeNode != null) {
                                        treeNode.Sort(m_iActiveColumn, m_bSortDirection);
                                    }
                                }
                            }
                            // Declared with var here and only assigned in the Auto section, since
                            // every section of a switch shares one scope.
                            var comparison = this.AutoNodeComparison ?? NodeComparer;

                            asyncNodes.Sort(comparison);
                            if (!m_bSortDirection) {
                                asyncNodes.Reverse();
                            }
                            break;

                        case GroupStyleEnum.Auto:
                            // Read from the live roots, which stay untouched until the swap at the
                            // end.
                            Dictionary<string, bool> expandedState = RootNodeExpansionState;
                            Dictionary<string, TLNode> stringKeyToMenu = new Dictionary<string, TLNode>();
                            for (int i = 0; i < m_oAutoNodes.Count; i++) {
                                if (pCancelToken.IsCancellationRequested) return null;
                                TLNode node = m_oAutoNodes[i];
                                ATLSubItem subItem = node.GetSubItem(m_iActiveColumn);

                                if (subItem != null) {
                                    string key = subItem.GetCaptionString();
                                    if (key == null || key == "") {
                                        key = "[Empty]";
                                    }
                                    TLNode treeNode = null;
                                    if (stringKeyToMenu.TryGetValue(key, out treeNode)) {
                                        treeNode.AddChild(node);
                                    }
                                    else {
                                        treeNode = new TLTree(key, AutoTreeNodesUseSquareCollapseButton);
                                        treeNode.AttachTreeListView(this);

                                        var treeSubItem = subItem.Clone();
                                        if (treeSubItem is TLSubItemTextbox) {
                                            (treeSubItem as TLSubItemTextbox).Multiline = false;
                                        }
                                        if (this.m_bShowTotals)
                                            treeSubItem.ShowChildCount = true;

                                        treeNode.AddSubItem(treeSubItem);

                                        for (int k = 0; k < m_oColumns.Count; k++) {
                                            if (pCancelToken.IsCancellationRequested) return null;
                                            ATLSubItem presentSubItem = node.GetSubItem(k);
                                            if (presentSubItem != null) {
                                                if (presentSubItem.ShowInTree) {
                                                    var clonedSubItem = presentSubItem.Clone();
                                                    if (clonedSubItem is TLSubItemTextbox) {
                                                        (clonedSubItem as TLSubItemTextbox).Multiline = false;
                                                    }
                                                    if (this.m_bShowTotals)
                                                        clonedSubItem.ShowChildCount = true;

                                                    treeNode.SetSubItemAtIndex(k, clonedSubItem);
                                                }
                                            }
                                        }

                                        treeNode.PadNullItems(m_oColumns.Count);

                                        treeNode.AddChild(node);

                                        if (expandedState.TryGetValue(key, out bool collapseState))
                                            treeNode.SetCollapse(collapseState);

                                        stringKeyToMenu.Add(key, treeNode);
                                    }
                                }
                            }
                            asyncNodes.AddRange(stringKeyToMenu.Values);
                            if (m_oSubsortableColumns.Contains(m_oColumns[m_iActiveColumn].Key)) {
                                foreach (var node in asyncNodes) {
                                    if (pCancelToken.IsCancellationRequested) return null;
                                    var treeNode = node as TLTree;
                                    if (treeNode != null) {
                                        treeNode.Sort(m_iActiveColumn, m_bSortDirection);
                                    }
                                }
                            }
                            comparison = this.AutoNodeComparison ?? NodeComparer;

                            asyncNodes.Sort(comparison);
                            if (!m_bSortDirection) {
                                asyncNodes.Reverse();
                            }
                            break;

                        case GroupStyleEnum.Manual:
                            // we need to store the subitems so that they aren't removed from their parents
                            //  when we set the manual nodes to null
                            List<ATLSubItem> subItems = new List<ATLSubItem>();
                            // The Manual branch reads the current roots and returns them
                            // reordered; the swap at the end then refills m_oNodes with those same
                            // rows.
                            foreach (TLNode node in m_oNodes) {
                                if (pCancelToken.IsCancellationRequested) return null;
                                ATLSubItem subItem = node.GetSubItem(m_iActiveColumn);
                                subItems.Add(subItem);
                            }

                            if (SortItems) {
                                if (ChildrenSortComparison != null) {
                                    subItems.Sort(ChildrenSortComparison);
                                }
                                else {
                                    subItems.Sort();
                                }
                            }
                            foreach (ATLSubItem subItem in subItems) {
                                asyncNodes.Add(subItem.Parent);
                            }
                            if (SortChildren) {
                                foreach (TLNode manualNode in asyncNodes) {
                                    manualNode.SortChildren();
                                }
                            }
                            break;
                    }
                    return asyncNodes;
                }, pCancelToken);

                // Checked again after the await: a cancellation during the work left buildNodes
                // null, and returning here keeps that null from reaching AddRange. The
                // continuation resumes on the caller's synchronization context, which for a
                // UI-thread caller is the UI thread.
                if (pCancelToken.IsCancellationRequested) return;
                m_oNodes.Clear();
                m_oNodes.AddRange(buildNodes);
                RebuildLocations(pInvalidate);
            }

            /// <summary>
            /// Orders two groups by the active-column cell of each group's first member; AddChild
            /// is called with a first member whenever a rebuild creates a group. The same group
            /// gives 0, a missing cell or cells of different runtime types give -1, and otherwise
            /// the cells' CompareTo decides.
            /// </summary>
            private int NodeComparer(TLNode pNode1, TLNode pNode2) {
                if (pNode1 == pNode2) return 0;

                ATLSubItem subItem1 = pNode1.Children[0].GetSubItem(this.ActiveColumn);
                ATLSubItem subItem2 = pNode2.Children[0].GetSubItem(this.ActiveColumn);

                if (subItem1 == null || subItem2 == null) {
                    return -1;
                }
                if (subItem1.GetType() != subItem2.GetType()) return -1;
                return subItem1.CompareTo(subItem2);
            }

            /// <summary>
            /// Use the vertical scrollbar to page up
            /// </summary>
            private void PageUp() {
                // Offsets grow toward zero when moving up. With the offset at -500 and LargeChange
                // 300 the result is -200; from -100 it would be +200 and is clamped to 0.
                if (!this.vScrollBar.Visible) {
                    return;
                }

                int vScrollOffset = this.m_iVScrollOffset;
                vScrollOffset += this.vScrollBar.LargeChange;
                if (vScrollOffset > 0) {
                    vScrollOffset = 0;
                }

                this.m_iVScrollOffset = vScrollOffset;
                // Setting Value from code does not raise the bar's Scroll event, so OnVorHScroll
                // is not raised for page moves.
                this.vScrollBar.Value = -m_iVScrollOffset;
                this.Invalidate();
            }

            /// <summary>
            /// Use the vertical scroll bar to page down
            /// </summary>
            private void PageDown() {
                // The deepest offset is -(Maximum - LargeChange). With Maximum 1000 and
                // LargeChange 300 that is -700, so -600 minus 300 gives -900, which is clamped to
                // -700.
                if (!this.vScrollBar.Visible) {
                    return;
                }

                int vScrollOffset = this.m_iVScrollOffset;
                vScrollOffset -= this.vScrollBar.LargeChange;
                int maxDif = vScrollBar.Maximum - this.vScrollBar.LargeChange;
                if (-vScrollOffset >= maxDif) {
                    vScrollOffset = -maxDif;
                }

                this.m_iVScrollOffset = vScrollOffset;
                this.vScrollBar.Value = -m_iVScrollOffset;
                this.Invalidate();
            }

            /// <summary>
            /// Determines if the node is visible in the viewable area of the tlview and if not
            /// scrolls it into visible area(if it exisits)
            /// </summary>
            /// <param name="pNode"></param>
            /// <param name="pInvalidate"></param>
            /// <returns>true if scrolled else false</returns>
            public bool ScrollToNode(TLNode pNode, bool pInvalidate) {
                // Null or hidden nodes return false. A row above the header moves the offset down
                // by the gap, and a row reaching the bottom edge moves it up by its overhang: with
                // FullHeaderHeight 35 and the row at Y 10 the offset rises by 25; at Y 400, height
                // 20 and AdjustedHeight 410 it drops by 10.
                if (pNode != null) {
                    if (pNode.Hidden) {
                        return false;
                    }
                    int scrollOffset = this.m_iVScrollOffset;
                    Rectangle rect = pNode.BaseRectangle;
                    if (rect.Y < this.FullHeaderHeight) {
                        scrollOffset += -rect.Y + this.FullHeaderHeight;
                    }
                    else if (rect.Y + rect.Height >= this.AdjustedHeight) {
                        scrollOffset -= rect.Y - this.AdjustedHeight + rect.Height;
                    }

                    // The new offset applies only inside the bar's range, otherwise nothing moves
                    // and false is returned. A row already in view keeps the offset and still
                    // returns true.
                    int maxDif = vScrollBar.Maximum - this.vScrollBar.LargeChange;
                    if (-scrollOffset >= vScrollBar.Minimum && -scrollOffset <= maxDif)
                    {
                        this.m_iVScrollOffset = scrollOffset;
                        this.vScrollBar.Value = -m_iVScrollOffset;
                        if (pInvalidate) {
                            this.Invalidate();
                        }
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Lays out columns and rows, stores PreferredHeight, shows or hides each scroll bar
            /// and keeps its offset in range, repeating itself when a bar's visibility change
            /// alters the space available.
            /// </summary>
            public void RebuildLocations(bool pInvalidate)
            {
                var startTime = DateTime.Now;

                try
                {
                    bool columnWidthUpdate = false;

                    // if there is only one column, make sure the entire width is filled
                    if (this.m_oColumns.Count == 1)
                    {
                        // A single column is stretched to AdjustedWidth - 1, and OnColumnResize
                        // fires at the end when that changed its width.
                        int singleColumnWidth = this.AdjustedWidth - 1;
                        if (singleColumnWidth != this.m_oColumns[0].Width)
                        {
                            this.m_oColumns[0].Width = singleColumnWidth;
                            columnWidthUpdate = true;
                        }
                    }

                    int totalColumnWidth = 0;
                    int lastVisibleIndex = this.LastVisibleColumn();
                    // Visible columns get X positions left to right in list order, while hidden
                    // columns keep whatever X they had. Widths 100, hidden, 150 give X 0,
                    // unchanged and 100, for a total of 250.
                    for (int i = 0; i < this.m_oColumns.Count; i++)
                    {
                        TLColumn column = this.m_oColumns[i];
                        if (column.Visible)
                        {
                            column.SetX(totalColumnWidth);
                            totalColumnWidth += column.Width;
                        }
                    }

                    // Rows are laid out at least as wide as the view, or as wide as all columns
                    // together when those overflow it.
                    int columnWidth = AdjustedWidth;
                    if (totalColumnWidth > columnWidth)
                        columnWidth = totalColumnWidth;

                    int currentBodyHeight = 0;
                    int currentTreeDepth = 0;
                    int currentIndex = 0;

                    // Rows start below the header when it is shown. Each root lays itself out at
                    // the running height and the amount it returns is added, so resultHeight ends
                    // as the total. A snapshot of the roots is iterated so changes to m_oNodes
                    // during layout cannot break the loop.
                    int resultHeight = (this.m_bShowHeader) ? this.FullHeaderHeight : 0;
                    foreach (TLNode node in this.m_oNodes.ToList()) {
                        resultHeight += node.BuildLocations(resultHeight, this.StandardTreeOffset, columnWidth, ref currentTreeDepth, currentIndex++);
                    }

                    // PreferredHeight therefore includes the header band when it is shown.
                    m_iPreferredHeight = resultHeight;

                    bool vertScrollBarVisible = this.panelVScrollBarHolder.Visible;
                    bool horizScrollBarVisible = this.hScrollBar.Visible;
                    bool needsRebuild = false;

                    // Columns narrower than the view: the horizontal bar is hidden and disabled.
                    // Hiding a bar that was visible forces another pass, because AdjustedHeight
                    // grows.
                    if (totalColumnWidth < this.AdjustedWidth) {
                        if (this.hScrollBar.Visible) {
                            needsRebuild = true;
                        }

                        this.hScrollBar.Enabled = false;
                        if (this.hScrollBar.Visible) {
                            this.hScrollBar.Visible = false;
                        }

                        // Any scrolled position is discarded, since there is nothing left to
                        // scroll; the change forces another pass.
                        if (this.m_iHScrollOffset != 0) {
                            this.m_iHScrollOffset = 0;
                            needsRebuild = true;
                        }
                    }
                    else {
                        // Columns at least as wide as the view: the bar is shown, and showing it
                        // forces another pass because AdjustedHeight shrinks.
                        this.hScrollBar.Enabled = true;
                        if (!this.hScrollBar.Visible) {
                            this.hScrollBar.Visible = true;
                        }

                        if (horizScrollBarVisible != this.hScrollBar.Visible) {
                            needsRebuild = true;
                        }

                        if (totalColumnWidth < this.AdjustedWidth && this.m_iHScrollOffset < 0) {
                            this.m_iHScrollOffset += this.AdjustedWidth - totalColumnWidth;
                            if (this.m_iHScrollOffset > 0) {
                                this.m_iHScrollOffset = 0;
                            }
                            needsRebuild = true;
                        }
                        else {
                            // The range spans the total column width and a page spans the view.
                            // With 900 pixels of columns and a 600-pixel view the furthest
                            // position is 300, so a stored position of 400 is pulled back to an
                            // offset of -300.
                            int hmax = totalColumnWidth;
                            int currentHValue = -this.m_iHScrollOffset;

                            this.hScrollBar.Maximum = hmax;
                            this.hScrollBar.Minimum = 0;
                            int adjustedWidth = this.AdjustedWidth;
                            if (adjustedWidth > 0) {
                                int maxDif = hmax - adjustedWidth;
                                if (currentHValue >= 0 && currentHValue <= maxDif) {
                                    this.hScrollBar.Value = currentHValue;
                                }
                                if (currentHValue > maxDif) {
                                    this.m_iHScrollOffset = -maxDif;
                                    this.hScrollBar.Value = maxDif;
                                }
                                // A page is one view width and each arrow click moves 16 pixels.
                                this.hScrollBar.LargeChange = this.AdjustedWidth;
                                this.hScrollBar.SmallChange = 16;
                            }
                        }

                    }

                    // All rows fit: the holder is hidden and any vertical offset reset. Hiding a
                    // visible holder frees width, so another pass runs.
                    if (resultHeight < this.AdjustedHeight)
                    {
                        if (this.panelVScrollBarHolder.Visible)
                        {
                            needsRebuild = true;
                        }
                        // When layout is called from a thread other than the one that created the
                        // panel, Invoke runs the change on the owning thread.
                        if (panelVScrollBarHolder.InvokeRequired)
                        {
                            this.panelVScrollBarHolder.Invoke(new MethodInvoker(() =>
                            {
                                this.panelVScrollBarHolder.Enabled = false;
                                this.panelVScrollBarHolder.Visible = false;
                            }));
                        }
                        else
                        {
                            this.panelVScrollBarHolder.Enabled = false;
                            this.panelVScrollBarHolder.Visible = false;
                        }
                        if (this.m_iVScrollOffset != 0) {
                            this.m_iVScrollOffset = 0;
                            needsRebuild = true;
                        }
                    }
                    else
                    {
                        if (panelVScrollBarHolder.InvokeRequired)
                        {
                            this.panelVScrollBarHolder.Invoke(new MethodInvoker(() =>
                            {
                                this.panelVScrollBarHolder.Enabled = true;
                                this.panelVScrollBarHolder.Visible = true;
                            }));
                        }
                        else
                        {
                            this.panelVScrollBarHolder.Enabled = true;
                            this.panelVScrollBarHolder.Visible = true;
                        }

                        if (panelScrollSpacer.InvokeRequired)
                        {
                            this.panelScrollSpacer.Invoke(new MethodInvoker(() =>
                            {
                                // The corner spacer shows only when the horizontal bar does.
                                this.panelScrollSpacer.Visible = this.hScrollBar.Visible;
                            }));
                        }
                        else
                        {
                            this.panelScrollSpacer.Visible = this.hScrollBar.Visible;
                        }

                        // The holder becoming visible takes width away from the columns, so
                        // another pass runs.
                        if (vertScrollBarVisible != this.panelVScrollBarHolder.Visible) {
                            needsRebuild = true;
                        }

                        if (resultHeight < this.AdjustedHeight && this.m_iVScrollOffset < 0) {
                            this.m_iVScrollOffset += this.AdjustedHeight - resultHeight;
                            if (this.m_iVScrollOffset > 0) {
                                this.m_iVScrollOffset = 0;
                            }
                        }

                        // The scrollable range is the content below the header and a page is the
                        // view height below it. With resultHeight 1035, header 35 and
                        // AdjustedHeight 335, vmax is 1000, a page 300 and the furthest position
                        // 700; a stored 800 becomes offset -700. Arrow clicks move one header
                        // height.
                        int vmax = resultHeight - this.FullHeaderHeight;
                        int currentVValue = -this.m_iVScrollOffset;

                        if (vScrollBar.InvokeRequired)
                        {
                            vScrollBar.Invoke(new MethodInvoker(() =>
                            {
                                this.vScrollBar.Maximum = vmax;
                                this.vScrollBar.Minimum = 0;
                            }));
                        }
                        else
                        {
                            this.vScrollBar.Maximum = vmax;
                            this.vScrollBar.Minimum = 0;
                        }
                        int adjustedHeight = this.AdjustedHeight - this.FullHeaderHeight;

                        if (adjustedHeight > 0) {
                            int maxDif = vmax - adjustedHeight;
                            if (currentVValue >= 0 && currentVValue <= maxDif) {
                                this.vScrollBar.Value = currentVValue;
                            }
                            if (currentVValue > maxDif && maxDif >= 0) {
                                this.m_iVScrollOffset = -maxDif;
                                this.vScrollBar.Value = maxDif;
                            }
                            this.vScrollBar.LargeChange = adjustedHeight;
                            this.vScrollBar.SmallChange = this.FullHeaderHeight;
                        }
                    }

                    // Each extra pass sees the visibility this one set, and the recursion ends
                    // once a pass leaves both bars and offsets unchanged.
                    if (needsRebuild) {
                        this.RebuildLocations(pInvalidate);
                    }

                    // Raised only for the lone-column stretch made above.
                    if (columnWidthUpdate)
                    {
                        if (this.OnColumnResize != null)
                        {
                            this.OnColumnResize();
                        }
                    }
                }
                finally
                {
                    // Timing is recorded even when a pass throws.
                    var duration = DateTime.Now - startTime;
                    m_dLastRebuildLocationsTime = duration.TotalSeconds;
                }

                // The final repaint runs only when no exception left the try block.
                if (pInvalidate) this.Invalidate();
            }

            /// <summary>
            /// Checks that the specific treenode exists in the root or named parents, or has already been marked by the sort as a group item
            /// </summary>
            /// <param name="pNode"></param>
            /// <returns>True value whena  node is in the tree list view</returns>
            internal bool CheckRootNode(TLNode pNode) {
                // True when pNode is a selectable TLTree, a root that is not a TLTree, a direct
                // child of a root TLTree, or a parentless node with a GroupTag; any deeper
                // descendant gives false.
                if (this.m_bAllowTreeSelection && pNode is TLTree) {
                    return true;
                }
                foreach (TLNode node in this.m_oNodes) {
                    if (node is TLTree) {
                        if (!node.Children.Contains(pNode)) {
                            continue;
                        }
                    }
                    else if (node != pNode) {
                        continue;
                    }
                    return true;
                }

                if (pNode.GroupTag != null && pNode.Parent == null)
                    return true;
                return false;
            }

            public void Next()
            {
                // Public entry that reports the change as Unknown.
                this.Next(ChangeMethodEnum.Unknown);
            }

            /// <summary>
            /// Selects the next node in the TreeListView and keeps track off where the user was
            /// using the "pivot" node.
            /// </summary>
            /// <param name="pMethod"></param>
            internal void Next(ChangeMethodEnum pMethod) {
                // Steps from the last selected row, or past the last selected tree in tree mode,
                // replaces the selection with that row and scrolls it into view. At the end of the
                // list nothing changes.
                TLNode nextNode = this.NextNode;
                if (nextNode != null) {
                    this.SetSelectedNode(nextNode, pMethod);
                    this.ScrollToNode(nextNode, true);
                }
            }

            public void Previous()
            {
                this.Previous(ChangeMethodEnum.Unknown);
            }

            /// <summary>
            /// Selects the previous node in the TreeListView and keeps track off where the user was
            /// using the "pivot" node.
            /// </summary>
            /// <param name="pMethod"></param>
            internal void Previous(ChangeMethodEnum pMethod) {
                // Steps back from the first selected row, replaces the selection with that row and
                // scrolls it into view; at the start of the list nothing changes.
                TLNode prevNode = this.PrevNode;
                if (prevNode != null) {
                    this.SetSelectedNode(prevNode, pMethod);
                    this.ScrollToNode(prevNode, true);
                }
            }

            /// <summary>
            /// Gets the previous visible node based on the pivot node
            /// </summary>
            public TLNode PrevNode {
                get {
                    if (this.m_oSelectedNodes.Count == 0) {
                        return null;
                    }
                    // Starts from the first entry of the selection, not from the pivot.
                    return this.GetPrevNonHiddenNode(this.m_oSelectedNodes[0]);
                }
            }

            /// <summary>
            /// Implement "Recursive" concept
            /// </summary>
            /// <param name="pNode"></param>
            /// <returns></returns>
            internal TLNode GetPrevNonHiddenNode(TLNode pNode) {
                // Keeps stepping back past hidden rows; null means the start of the list was
                // reached.
                var tlNode = this.GetPrevNode(pNode);
                while (tlNode != null && tlNode.Hidden) {
                    tlNode = GetPrevNode(tlNode);
                }
                return tlNode;
            }
            /// <summary>
            /// Implement "Recursive" concept
            /// </summary>
            /// <param name="pNode"></param>
            /// <returns></returns>
            private TLNode GetPrevNode(TLNode pNode) {
                int parentIndex = 0;
                // Top-level rows defer to GetPrevTopLevelNode. Its result is used as it is when
                // collapsed or a TLTree, and otherwise its deepest visible descendant, the row
                // drawn just above, is returned.
                if (pNode.IsRootNode())
                {
                    TLNode prevTopLevelNode = this.GetPrevTopLevelNode(pNode);
                    if (prevTopLevelNode == null) return null;
                    if (prevTopLevelNode.Collapsed || prevTopLevelNode is TLTree)
                    {
                        return prevTopLevelNode;
                    }
                    return GetDeepestChild(prevTopLevelNode);
                }

                TLNode parentNode = pNode.Parent;
                if (parentNode == null) {
                    return null;
                }

                // For a first child the parent is the row above, though a TLTree parent is stepped
                // over unless trees are selectable. Otherwise the deepest visible row of the
                // previous sibling comes next.
                parentIndex = parentNode.Children.IndexOf(pNode);

                if (parentIndex == 0) {   // very top node
                    if (parentNode is TLTree) {
                        if (this.m_bAllowTreeSelection) {
                            return parentNode;
                        }
                        return this.GetPrevNonHiddenNode(parentNode);
                    }
                    return parentNode;
                }

                else {
                    return GetDeepestChild(parentNode.Children[parentIndex - 1]);
                }
            }

            private TLNode GetDeepestChild(TLNode pNode) {
                // Follows last children down until a childless or collapsed node. For A > [B, C >
                // [D, E]] with C expanded, the result for A is E; with C collapsed it is C.
                if (pNode.Children.Count == 0 || pNode.Collapsed) {
                    return pNode;
                }
                else {
                    return GetDeepestChild(pNode.Children[pNode.Children.Count - 1]);
                }
            }

            /// <summary>
            /// Gets the next visible node.
            /// </summary>
            public TLNode NextNode {
                get {
                    if (this.m_oSelectedNodes.Count == 0) {
                        return null;
                    }
                    // In tree mode the step starts after the last selected TLTree; with none found
                    // the result is null.
                    if (this.m_bTreeSelected) {
                        for (int i = this.m_oSelectedNodes.Count - 1; i >= 0; i--) {
                            TLTree tree = this.m_oSelectedNodes[i] as TLTree;
                            if (tree != null) {
                                return this.GetNextNonHiddenNode(tree);
                            }
                        }
                        return null;
                    }
                    else {
                        TLNode node = this.m_oSelectedNodes[this.m_oSelectedNodes.Count - 1];
                        return this.GetNextNonHiddenNode(node);
                    }
                }
            }

            /// <summary>
            /// Implement "Recursive" concept
            /// </summary>
            /// <param name="pNode"></param>
            /// <returns>the correct next node to be used in the keyboard arror action</returns>
            internal TLNode GetNextNonHiddenNode(TLNode pNode) {
                var tlNode = this.GetNextNode(pNode);
                // Keeps stepping forward past hidden rows; null means the end of the list.
                while (tlNode != null && tlNode.Hidden) {
                    tlNode = this.GetNextNode(tlNode);
                }
                return tlNode;
            }
            private TLNode GetNextNode(TLNode pNode) {
                // This node is expanded, so get the first child
                if (pNode.Children.Count > 0 && !pNode.Collapsed) {
                    // An expanded node's first child is next, but a TLTree child is stepped over
                    // unless trees are selectable.
                    TLNode node = pNode.Children[0];
                    if (node is TLTree) {
                        if (this.m_bAllowTreeSelection) {
                            return node;
                        }
                        return this.GetNextNonHiddenNode(node);
                    }
                    return node;
                }

                // this node is collapsed, so find the next available node from another branch
                return this.GetNextNodeHelper(pNode);
            }

            private TLNode GetNextNodeHelper(TLNode pNode) {
                int parentIndex = 0;

                TLNode nextTopLevelNode = this.GetNextTopLevelNode(pNode);
                // Top-level steps are tried first; then the next sibling; failing both, the
                // parent's next sibling is sought, climbing until there is no parent left and null
                // results.
                if (nextTopLevelNode != null) return nextTopLevelNode;

                TLNode parentNode = pNode.Parent;
                if (parentNode == null) return null;

                parentIndex = parentNode.Children.IndexOf(pNode);
                if (parentIndex < parentNode.Children.Count - 1) {  // there are siblings 
                    return parentNode.Children[parentIndex + 1];
                }

                return GetNextNodeHelper(parentNode);
            }

            /// <summary>
            /// From a selectable root tree, the previous root is returned when it is collapsed,
            /// otherwise its last child. The first member of a group steps to the group itself when
            /// trees are selectable, else to the last member of the nearest previous root that is
            /// not a collapsed group.
            /// </summary>
            private TLNode GetPrevTopLevelNode(TLNode pNode) {
                // A node that is not top-level returns null, so GetPrevNode uses its parent and
                // sibling rules instead.
                if (!pNode.IsRootNode()) return null;
                for (int i = 0; i < this.m_oNodes.Count; i++) {
                    TLNode node = this.m_oNodes[i];
                    if (node == pNode) {
                        if (!(node is TLTree) || this.m_bAllowTreeSelection) {
                            // The first root has nothing before it.
                            if (i == 0) return null;

                            if (node is TLTree) {
                                TLNode prevNode = this.m_oNodes[i - 1];
                                if (prevNode.Collapsed) return prevNode;
                                return prevNode.Children[prevNode.Children.Count - 1];
                            }
                            if (node is TLNode) {
                                return this.m_oNodes[i - 1];
                            }
                        }
                    }

                    else if (node.Children.Contains(pNode)) {
                        int index = node.Children.IndexOf(pNode);
                        if (index == 0) {
                            if (this.m_bAllowTreeSelection) {
                                return node;
                            }
                            if (i == 0) return null;

                            // Example with trees not selectable: roots [A expanded, B collapsed
                            // tree, C] and pNode as C's first member. B is skipped, so the result
                            // is A's last member.
                            int prevIndex = i - 1;
                            while (prevIndex >= 0 && this.m_oNodes[prevIndex] is TLTree && this.m_oNodes[prevIndex].Collapsed) prevIndex--;
                            if (prevIndex < 0) return null;

                            TLNode prevNode = this.m_oNodes[prevIndex];
                            return prevNode.Children[prevNode.Children.Count - 1];
                        }
                        return node.Children[index - 1];
                    }
                }
                return null;
            }

            private TLNode GetNextTopLevelNode(TLNode pNode) {
                // Forward counterpart of GetPrevTopLevelNode; a node that is not top-level returns
                // null.
                if (!pNode.IsRootNode()) return null;

                for (int i = 0; i < this.m_oNodes.Count; i++) {
                    TLNode node = this.m_oNodes[i];
                    if (node == pNode) {
                        if (!(node is TLTree) || this.m_bAllowTreeSelection) {
                            // A collapsed root steps straight to the next root. An expanded TLTree
                            // root steps into its first child, or into the next root's first child
                            // when it has none; any other root steps to the next root.
                            if (node.Collapsed) {
                                if (i == this.m_oNodes.Count - 1) return null;
                                return this.m_oNodes[i + 1];
                            }
                            if (node is TLTree) {
                                if (node.Children.Count > 0) return node.Children[0];
                                if (i == this.m_oNodes.Count - 1) return null;
                                return this.m_oNodes[i + 1].Children[0];
                            }
                            if (i == this.m_oNodes.Count - 1)
                            {
                                return null;
                            }
                            return this.m_oNodes[i + 1];
                        }
                    }
    
                    else if (node.Children.Contains(pNode)) {
                        // pNode is a direct member of this root group. The last member steps to
                        // the next root when trees are selectable, or else to the nearest
                        // following root that is not a collapsed group, into its first member
                        // when it is a TLTree.
                        int index = node.Children.IndexOf(pNode);
                        if (index == node.Children.Count - 1) {
                            if (this.m_bAllowTreeSelection) {
                                if (i == this.m_oNodes.Count - 1) return null;
                                return this.m_oNodes[i + 1];
                            }
                            else {
                                // Example: roots [A tree, B collapsed tree, C tree] and pNode as
                                // A's last member; B is skipped and C's first member is returned.
                                int nextIndex = i + 1;
                                while (nextIndex < this.m_oNodes.Count && this.m_oNodes[nextIndex] is TLTree && this.m_oNodes[nextIndex].Collapsed) nextIndex++;
                                if (nextIndex == this.m_oNodes.Count) return null;
                                TLNode nextNode = this.m_oNodes[nextIndex];
                                if (nextNode is TLTree) {
                                    return nextNode.Children[0];
                                }
                                return nextNode;
                            }
                        }
                        return node.Children[index + 1];
                    }
                }
                return null;
            }

            #endregion

            #region Collapsing/UnCollapsing

            /// <summary>
            /// Collapses all collapsable nodes
            /// </summary>
            public void CollapseAll() {
                // Collapses every non-dummy node at every depth, lays out again, then raises
                // OnCollapseAllChanged. The header's collapse-all toggle state changes only
                // through the header click, not through this call.
                this.CollapseHelper(true);
                OnCollapseAllChanged?.Invoke();
            }

            /// <summary>
            /// UnCollapes all Collapsable nodes
            /// </summary>
            public void UnCollapseAll() {
                // Expanding counterpart of CollapseAll, with the same traversal and event.
                this.CollapseHelper(false);
                OnCollapseAllChanged?.Invoke();
            }

            private void CollapseHelper(bool pCollapse) {
                foreach (TLNode node in this.m_oNodes) {
                    this.CollapseNodeHelper(node, pCollapse);
                }

                this.RebuildLocations(true);
                this.Invalidate();
            }

            private void CollapseNodeHelper(TLNode pNode, bool pCollapse) {
                // Dummy nodes keep their own state, but their children are still processed.
                if (!pNode.IsDummy)
                    pNode.SetCollapse(pCollapse);

                foreach (TLNode child in pNode.Children) {
                    this.CollapseNodeHelper(child, pCollapse);
                }
            }
            #endregion

            #region Paint
            /// <summary>
            /// Enabled controls get the color unchanged. Disabled ones get a grey from luminance
            /// weights 0.3, 0.59 and 0.11, scaled by 0.6 and lifted by 102: black becomes 102, and
            /// mid grey 128 becomes 76 + 102 = 178.
            /// </summary>
            internal Color ProcessDisabledColor(Color pColor) {
                if (this.Enabled) {
                    return pColor;
                }
                int conv = (int)(((float)pColor.R * 0.3f + (float)pColor.G * 0.59f + (float)pColor.B * 0.11f) * 0.6f);
                conv = conv + (255 - 153);
                return Color.FromArgb(conv, conv, conv);
            }

            internal Color TextColor
            {
                get
                {
                    // Theme primary text color when enabled, the theme's disabled color otherwise.
                    if (Enabled)
                        return BBTheme.Theme.PrimaryTextColor;
                    return BBTheme.Theme.DisabledColor;
                }
            }

            protected override void OnPaint(PaintEventArgs e) {
                try {
                    // With no columns nothing is drawn, though the finally block still calls
                    // base.OnPaint.
                    if (m_oColumns.Count == 0) {
                        return;
                    }
                    Graphics g = e.Graphics;
                    if (m_bShowHeader) {
                        // While the header shows, rows are clipped to the area below it so
                        // scrolled rows cannot paint over it; the header is drawn last with the
                        // clip reset.
                        using (Region clipRegion = new Region(new Rectangle(0, this.FullHeaderHeight, this.AdjustedWidth, this.Height - this.FullHeaderHeight))) {
                            e.Graphics.Clip = clipRegion;
                        }
                    }

                    foreach (TLNode node in m_oNodes)
                    {
                        var r = node.Rectangle;
                        var height = r.Height + node.BodyHeight;
                        // Skips roots lying wholly outside the control: a root at Y -50 with 40
                        // pixels of height and body ends at -10 and is not painted.
                        if (r.Y + height > 0 && r.Y < Height)
                            node.Paint(g);
                    }
                    if (m_bPostPaint) {
                        foreach (TLNode node in m_oNodes) {
                            var r = node.Rectangle;
                            var height = r.Height + node.BodyHeight;
                            if (r.Y + height > 0 && r.Y < Height)
                                node.PostPaint(g);
                        }
                    }

                    if (m_bShowHeader) {
                        e.Graphics.ResetClip();
                        RectangleF headerRect = new RectangleF(0f, 0f, this.AdjustedWidth, this.FullHeaderHeight);
                        using (SolidBrush drawingBrush = new SolidBrush(BBTheme.Theme.ControlFillColor)) {
                            g.FillRectangle(drawingBrush, headerRect);
                        }
                        int lastVisibleIndex = this.LastVisibleColumn();
                        bool columnHeaderDrawn = false;
                        for (int i = 0; i < m_oColumns.Count; i++) {
                            TLColumn column = m_oColumns[i];
                            if (column.Visible) {
                                bool activeColumn = i == m_iActiveColumn;
                                bool highlightColumn = i == HighlightColumnIndex;

                                // Only the first visible column receives the collapse-all state;
                                // every other column gets null.
                                column.DrawHeader(g, activeColumn, highlightColumn, columnHeaderDrawn ? null : (bool?)m_bLastSettingWasAllCollapsed);
                                columnHeaderDrawn = true;

                                // Each divider is drawn at a column's left edge, skipping x 0, and
                                // runs down to the bottom of the view.
                                if (column.X != 0)
                                {
                                    g.DrawLine(HIGHLIGHT_PEN, (float) column.X, 0, (float) column.X, AdjustedHeight);
                                }

                                if (m_bDrawLastColumnDivider && i == lastVisibleIndex)
                                {
                                    g.DrawLine(HIGHLIGHT_PEN, column.X + column.Width, 0, 
                                        column.X + column.Width, AdjustedHeight);
                                }

                                // During a header drag the drop marker sits on the left edge of
                                // the insert column, moved 3 pixels right when that edge is at x
                                // 0.
                                if (i == m_iDragHeaderInsertIndex) {
                                    if (column.X > 0) {
                                        Mirilix.Core.Utilities.UI.Support.DrawingUtil.DrawTriangle(g, BBTheme.Theme.PrimaryTextColor, TriangleDirectionEnu.Down, new Point(column.X, 3), 3);
                                    }
                                    else {
                                        Mirilix.Core.Utilities.UI.Support.DrawingUtil.DrawTriangle(g, BBTheme.Theme.PrimaryTextColor, TriangleDirectionEnu.Down, new Point(column.X + 3, 3), 3);
                                    }
                                }
                            }
                        }
                        // An insert index one past the last visible column marks a drop after it,
                        // drawn at its right edge.
                        if (m_iDragHeaderInsertIndex == lastVisibleIndex + 1) {
                            TLColumn column = m_oColumns[lastVisibleIndex];
                            Mirilix.Core.Utilities.UI.Support.DrawingUtil.DrawTriangle(g, BBTheme.Theme.PrimaryTextColor, TriangleDirectionEnu.Down, new Point(column.X + column.Width, 3), 3);
                        }
                    }
                }
                finally
                {
                    base.OnPaint(e);
                }
            }

            private void TreeListView_Load(object sender, EventArgs e) {
                // Sizes the holder and the corner spacer from the bar sizes so the spacer squares
                // off the corner under the vertical bar.
                this.panelVScrollBarHolder.Width = this.vScrollBar.Width;
                if (this.panelScrollSpacer.InvokeRequired)
                {
                    this.panelScrollSpacer.Invoke(new MethodInvoker(() =>
                    {
                        this.panelScrollSpacer.Width = this.vScrollBar.Width;
                        this.panelScrollSpacer.Height = hScrollBar.Height;
                    }));
                }
                else {
                    this.panelScrollSpacer.Width = this.vScrollBar.Width;
                    this.panelScrollSpacer.Height = hScrollBar.Height;
                }
            }

            internal void DoSelectedNodesChanged(ChangeMethodEnum pMethod) {
                // Keyboard changes use Refresh, which paints at once; other changes use
                // Invalidate, which waits for the next paint message. Handlers receive the live
                // selection list.
                if (pMethod == ChangeMethodEnum.Keyboard)
                {
                    this.Refresh();
                }
                else
                {
                    this.Invalidate();
                }

                if (this.OnSelectedNodesChanged != null) {
                    this.OnSelectedNodesChanged(this.m_oSelectedNodes, pMethod);
                }
            }

            /// <summary>
            /// These forwarders raise the matching events when subscribed and do nothing otherwise.
            /// </summary>
            internal void DoSubItemMouseDown(ATLSubItem pSubItem, MouseEventArgs e) {
                if (this.OnSubItemMouseDown != null) {
                    this.OnSubItemMouseDown(pSubItem, e);
                }
            }

            internal void DoSubItemCheckBoxCheckChanged(TLSubItemCheckbox pCheckBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e) {
                if (this.OnSubItemCheckBoxCheckChanged != null) {
                    this.OnSubItemCheckBoxCheckChanged(pCheckBox, e);
                }
            }

            internal void DoNodeCollapseChanged(TLNode pNode) {
                if (this.OnNodeCollapseChanged != null) {
                    this.OnNodeCollapseChanged(pNode);
                }
            }

            /// <summary>
            /// Determines the TLNode from a given point
            /// </summary>
            /// <param name="pPoint"></param>
            /// <param name="pNodePosition"></param>
            /// <returns>Returns the TLNode from the given point</returns>
            public TLNode FindNodeFromPoint(Point pPoint, out MouseNodePositionEnum pNodePosition) {
                // Starts as DeadZone. Over a column edge it reports ResizeZone without searching.
                // Otherwise the first root whose search returns a non-dummy row wins, split at the
                // row's middle: for a row at Y 100 and 20 high, Y 109 is FirstHalf and Y 110
                // LastHalf.
                pNodePosition = MouseNodePositionEnum.DeadZone;

                if (this.m_bOverColumnResizer) {
                    pNodePosition = MouseNodePositionEnum.ResizeZone;
                    return null;
                }

                foreach (TLNode node in this.m_oNodes) {

                    Rectangle returnedRect;
                    TLNode retNode = node.FindNodeFromPoint(pPoint, out returnedRect);
                    if (retNode != null && !retNode.IsDummy) {
                        if (pPoint.Y < returnedRect.Y + (returnedRect.Height / 2)) {
                            pNodePosition = MouseNodePositionEnum.FirstHalf;
                        }
                        else {
                            pNodePosition = MouseNodePositionEnum.LastHalf;
                        }
                        return retNode;
                    }
                }
                return null;
            }

            #endregion

            #region Mouse Methods

            /// <summary>
            /// Base on the location of the mouse, determines whether there is a change in the selected node. Also,
            /// redistributes the OnMouseDown event to the selected child TLNode class to determine if sub-item specific methodology needs to take place.
            /// </summary>
            /// <param name="e"></param>
            protected override void OnMouseDown(MouseEventArgs e) {
                // Taking focus first lets later key presses reach TLView_KeyDown after a click.
                this.Focus();

                bool callBaseOnMouseDown = true;

                try {
                    this.m_oMouseDownPoint = e.Location;
                    this.m_bMouseDown = true;

                    // The header is offered the press first; a press it claims never reaches the
                    // rows, and the finally block still calls base.OnMouseDown.
                    if (this.ProcessMouseDownColumnHeaders(this.m_oMouseDownPoint)) {
                        if (this.m_bOverColumnResizer && e.Clicks == 2) {
                            // A double-click on an edge sizes a column to its content: the last
                            // visible column itself for its right edge, otherwise the column left
                            // of the edge, plus the extra allowance when that column is the active
                            // one.
                            int colIndex = this.m_bHeaderWidthResizing ? this.m_iHeaderInMotionRight : this.m_iHeaderInMotionLeft;
                            TLColumn col = this.m_oColumns[colIndex];
                            int preferredWidth = this.GetPreferredWidth(colIndex);
                            // Determining if this column is the column displaying the Carat that indicates sorting
                            if (colIndex == ActiveColumnIndex)
                                preferredWidth += COLUMN_SORT_CARAT_OFFSET;

                            col.Width = preferredWidth;
                            this.RebuildLocations(true);
                        }
                        return;
                    }

                    // The finding of the node mothod explicity passes the point along recursively
                    bool foundNode = false;
                    // The first root that handles the press stops the search. For a handled
                    // double-click base.OnMouseDown is skipped as well, so MouseDown subscribers
                    // do not see it.
                    foreach (TLNode node in this.m_oNodes) {
                        if(node.ProcessMouseDown(e)) 
                        {
                            this.Invalidate();
                            foundNode = true;
                            if (e.Clicks != 2)
                            {
                                break;
                            }
                            callBaseOnMouseDown = false;
                            // We need this break - We do not want to handle a double click on the parent if a child row item was double-clicked
                            break;
                        }
                    }
                    if (foundNode) {
                        return;
                    }

                    // if we didn't select anything, the user clicked somewhere invalid, so we pass
                    // a null up so that the main program knows to deselect
                    this.SetSelectedNode(null, ChangeMethodEnum.Mouse);
                }
                finally
                {
                    if (callBaseOnMouseDown)
                    {
                        base.OnMouseDown(e);
                    }
                }
            }

            public int GetPreferredWidth(int pColumn) {
                // The widest of the header's preferred width, each root's cell copy text measured
                // in BoldFont, and each root's own preferred width for the column. Every root must
                // have a sub-item at pColumn.
                int width = this.m_oColumns[pColumn].PreferredHeaderWidth;
                foreach (TLNode node in this.m_oNodes) {
                    string text = node.SubItems[pColumn].GetCopyString(true);
                    int headerTextWidth = Mirilix.Core.Utilities.UI.Support.DrawingUtil.MeasureText(BoldFont, text, this.Width, TextFormatFlags.Default).Width;
                    if (headerTextWidth > width) width = headerTextWidth; 
                    int nodeWidth = node.GetPreferredWidth(pColumn);
                    if (nodeWidth > width)
                        width = nodeWidth;
                }

                return width;
            }

            /// <summary>
            /// After the click has been released, redirects the event to any child nodes to determine if we need to take action on it.
            /// </summary>
            /// <param name="e"></param>
            protected override void OnMouseUp(MouseEventArgs e) {
                try
                {
                    // The press state ends first so a header drag cannot outlive the button.
                    this.m_bMouseDown = false;

                    // Header releases are handled there; otherwise the first root that handles the
                    // release stops the search. base.OnMouseUp always runs.
                    if (this.ProcessMouseUpColumnHeaders(e.Location))
                        return;

                    foreach (TLNode node in this.m_oNodes)
                    {
                        if (node.ProcessMouseUp(e))
                        {
                            this.Invalidate();
                            return;
                        }
                    }
                }
                finally
                {
                    base.OnMouseUp(e);
                }
            }

            /// <summary>
            /// Main mouse move method for the whole tlView. Redirects the mouse over to
            /// children columns that need to show different visual queues as the mouse moves over and out of the TL tree.
            /// </summary>
            /// <param name="e"></param>
            protected override void OnMouseMove(MouseEventArgs e) {
                try {
                    this.m_oCachedMousePoint = e.Location;
                    // Over the header, or while resizing or dragging a column, the rest of this
                    // handler, including row highlighting, is skipped.
                    if (this.ProcessMouseMoveColumnHeaders(e.Location))
                        return;

                    // The header code sets special cursors; elsewhere the default cursor returns.
                    if(this.Cursor != Cursors.Default)
                        this.Cursor = Cursors.Default;  // If we have no valid reason to change the cursor,reset it

                    // Dealing with updating the notion of highlighting. Find the node for a point, if the point is not over a node, highlight node is reset
                    // if the highlight node and the node from the point are different we need to update.
                    if (m_bHighlightOnMouseOver)
                    {
                        var prevHightlightedNode = m_oHighlightNode;
                        MouseNodePositionEnum nodePosition;
                        // Hit-tests on every move, but repaints and raises an event only when the
                        // row under the pointer changes, invalidating both the old and the new
                        // row.
                        m_oHighlightNode = FindNodeFromPoint(e.Location, out nodePosition);
                        if (prevHightlightedNode != m_oHighlightNode)
                        {
                            if (m_oHighlightNode != null) this.Invalidate(m_oHighlightNode.Rectangle);
                            if (prevHightlightedNode != null) this.Invalidate(prevHightlightedNode.Rectangle);
                            if (m_oHighlightNode != null)
                            {
                                if (OnHighlightNode != null) OnHighlightNode(m_oHighlightNode);
                            }
                            else if (OnHighlightEmptySpace != null) OnHighlightEmptySpace();
                        }
                    }

                    // TLTree roots receive the pointer through ProcessMouseMove; other roots are
                    // not notified here.
                    foreach (TLNode node in this.m_oNodes) {
                        if (node is TLTree) {
                            switch (((TLTree)node).ProcessMouseMove(e.Location)) {
                                case TLTree.MouseMoveReturnEnu.None:
                                    break;
                                case TLTree.MouseMoveReturnEnu.OverCaption:
                                    break;
                                case TLTree.MouseMoveReturnEnu.OverTreeNodes:
                                    break;
                            }
                        }
                    }

                }
                finally
                {
                    base.OnMouseMove(e);
                }
            }

            /// <summary>
            /// Redirect mouse wheel behavior to the vertical scroll bar
            /// </summary>
            /// <param name="e"></param>
            private void TLView_MouseWheel(object sender, MouseEventArgs e) {
                // A subscriber to OnBeforeMouseWheel can veto scrolling by returning false.
                if (OnBeforeMouseWheel != null && !OnBeforeMouseWheel(sender, e))
                    return;

                // Delta counts 120 per notch: -240 gives 2 ticks down, and a finer wheel sending
                // 60 gives 0.5.
                float ticks = Math.Abs((float)e.Delta / 120);

                if (e.Delta > 0) {
                    this.ScrollUp(ticks);
                }
                else {
                    this.ScrollDown(ticks);
                }

                // Added so that the TLView does not support the global TreeList ScrollBehavior and so that, if specified in the caller, that is still enforced
                if (e is HandledMouseEventArgs) ((HandledMouseEventArgs)e).Handled = true;
            }

            /// <summary>
            /// Allows TLView to have scrolling behavior for the TLView by calling its internal method
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            public void DoMouseWheel(object sender, MouseEventArgs e) {
                // Lets other controls route their wheel events here; the OnBeforeMouseWheel veto
                // still applies.
                this.TLView_MouseWheel(sender, e);
            }

            /// <summary>
            /// Allows TLView to have Mouse move behavior for the TLView by calling its internal method
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            public void DoMouseMove(object sender, MouseEventArgs e) {
                // Runs the full OnMouseMove, including base.OnMouseMove, so this control's
                // MouseMove subscribers are raised too.
                this.OnMouseMove(e);
            }

            /// <summary>
            /// Allows TLView to have Key down behavior for the TLView by calling its internal method
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            public void DoKeyDown(object sender, KeyEventArgs e) {
                // OnKeyDown raises this control's KeyDown event, to which TLView_KeyDown is
                // subscribed, so forwarded keys navigate as real ones do.
                OnKeyDown(e);
            }

            /// <summary>
            /// Allows TLView to have Key up behavior for the TLView by calling its internal method
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            public void DoKeyUp(object sender, KeyEventArgs e) {
                // TLView_KeyUp receives forwarded releases through the KeyUp event in the same
                // way.
                OnKeyUp(e);
            }

            /// <summary>
            /// Allows TLView to have Key press behavior for the TLView by calling its internal method
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            public void DoKeyPress(object sender, KeyPressEventArgs e) {
                // Raises KeyPress only; no handler in this class is attached to it.
                OnKeyPress(e);
            }

            /// <summary>
            /// Scrolls up a given tick count.
            /// </summary>
            /// <param name="pTicks"></param>
            internal void ScrollUp(float pTicks) {
                // The animator moves the bar and reports through vScrollBar_Scroll; negative ticks
                // scroll up.
                this._scrollingAnimator.MoveBy(-pTicks);
            }

            /// <summary>
            /// Scrolls down a given tick count.
            /// </summary>
            /// <param name="pTicks"></param>
            internal void ScrollDown(float pTicks) {
                // Positive ticks scroll down through the same animator.
                this._scrollingAnimator.MoveBy(pTicks);
            }

            /// <summary>
            /// Called on press. Resizing begins when the last move left the pointer on an edge.
            /// Inside the header band, strictly between 0 and FullHeaderHeight, the column under
            /// the pointer becomes the drag source and is marked pressed in its filter strip or
            /// caption. Returns true when resizing or inside the header.
            /// </summary>
            private bool ProcessMouseDownColumnHeaders(Point pLocation) {
                this.m_bResizingHeader = this.m_bOverColumnResizer;
                this.m_bMovingHeader = false;

                bool overColumn = this.m_bShowHeader && (pLocation.Y > 0 && pLocation.Y < this.FullHeaderHeight);
                this.m_iDragSourceIndex = -1;

                // update the column mouse down info
                if (overColumn) {
                    int lastVisibleIndex = this.LastVisibleColumn();
                    for (int i = 0; i < this.m_oColumns.Count; i++) {
                        TLColumn column = this.m_oColumns[i];
                        if (column.Visible && pLocation.X > column.X && pLocation.X < column.X + column.Width) {
                            this.m_iDragSourceIndex = i;
                            // A press on the more-filter indicator does not count as a filter
                            // press.
                            column.MouseDownFilter = !this.m_bOverColumnResizer && pLocation.Y < this.FilterHeight && !column.CheckMouseOverMoreFilterIndicator(pLocation);
                            column.MouseDown = !this.m_bOverColumnResizer && pLocation.Y > this.FilterHeight;
                            // A header button under the pointer takes the press, and the column's
                            // own filter and caption press flags are cleared.
                            foreach (var headerButton in column.HeaderButtons)
                            {
                                var bounds = headerButton.Bounds;
                                if (bounds.Contains(pLocation))
                                {
                                    headerButton.MouseDown = !this.m_bOverColumnResizer;
                                    column.MouseDownFilter = false;
                                    column.MouseDown = false;
                                    break;
                                }
                            }

                            break;
                        }
                    }
                }

                return this.m_bResizingHeader | overColumn;
            }

            public IFilterLabel[] GetColumnFilterText(TLColumn pColumn)
            {
                return OnGetColumnFilterText?.Invoke(pColumn);
            }

            private bool ProcessMouseUpColumnHeaders(Point pLocation) {
                // The marker shown during the drag is the drop target, so it is read before being
                // cleared.
                int prevHeaderInsertIndex = this.m_iDragHeaderInsertIndex;
                this.m_iDragHeaderInsertIndex = -1;

                // Ending a resize consumes the release.
                if (this.m_bResizingHeader) {
                    this.m_bResizingHeader = false;
                    return true;
                }
                if (this.m_bMovingHeader) {
                    this.m_bMovingHeader = false;

                    if (this.m_iDragSourceIndex >= 0) {
                        m_oColumns[this.m_iDragSourceIndex].MouseDown = false;
                        m_oColumns[this.m_iDragSourceIndex].MouseDownFilter = false;
                    }

                    if (prevHeaderInsertIndex >= 0 && this.m_iDragSourceIndex >= 0) {
                        TLColumn oldActiveColumn = null;
                        if (this.m_iActiveColumn >= 0) {
                            oldActiveColumn = this.m_oColumns[this.m_iActiveColumn];
                        }

                        // Drop indexes refer to positions before removal, so a target right of the
                        // source shifts left by one. With columns A B C D, dragging A to index 3
                        // removes A and inserts at 2, giving B C A D; index 4 is past the
                        // shortened list and appends, giving B C D A.
                        TLColumn dragItem = this.m_oColumns[this.m_iDragSourceIndex];
                        this.m_oColumns.RemoveAt(this.m_iDragSourceIndex);
                        if (prevHeaderInsertIndex < m_oColumns.Count + 1) {
                            int insertIndex = prevHeaderInsertIndex;
                            if (insertIndex > this.m_iDragSourceIndex) {
                                insertIndex--;
                            }
                            this.m_oColumns.Insert(insertIndex, dragItem);
                        }
                        else {
                            this.m_oColumns.Add(dragItem);
                        }

                        // Every root is told the original source and drop indexes through
                        // ProcessReorderColumn.
                        foreach (TLNode node in this.m_oNodes) {
                            node.ProcessReorderColumn(m_iDragSourceIndex, prevHeaderInsertIndex);
                        }

                        // The active index follows its column object to the new position.
                        if (oldActiveColumn != null) {
                            this.m_iActiveColumn = this.m_oColumns.IndexOf(oldActiveColumn);
                        }

                        this.RebuildLocations(true);

                        if (this.OnColumnReorder != null) {
                            this.OnColumnReorder();
                        }
                    }
                    return true;
                }

                else if (this.m_bOverColumnResizer) {
                    // A release on an edge after a press that did not start a resize is still
                    // consumed.
                    return true;
                }

                else if (m_bShowHeader && pLocation.Y > 0 && pLocation.Y < this.FilterHeight) {
                    // A release in the filter strip raises OnDropDownButtonClick for that column,
                    // then falls through to return false, so OnMouseUp still offers the release to
                    // the rows.
                    int column = this.FindColumn(pLocation);
                    if (column != -1) {
                        TLColumn col = this.m_oColumns[column];
                        col.MouseDown = false;
                        col.MouseDownFilter = false;

                        if (this.OnDropDownButtonClick != null)
                        {
                            this.OnDropDownButtonClick(col, column);
                        }
                    }
                }
                else if (m_bShowHeader && pLocation.Y > this.FilterHeight && pLocation.Y < this.FullHeaderHeight) {
                    // A release on a caption goes first to the visible header buttons under the
                    // pointer, then to the collapse-all hot spot in the first visible column, then
                    // to sorting when SortItems is on.
                    int column = this.FindColumn(pLocation);
                    if (column != -1) {
                        bool handled = false;

                        TLColumn col = this.m_oColumns[column];
                        col.MouseDown = false;
                        col.MouseDownFilter = false;
                        foreach (TLColumnHeaderButton btn in col.HeaderButtons)
                        {
                            if (btn.VisibleCheck())
                            {
                                if (btn.Bounds.Contains(pLocation))
                                {
                                    handled = true;
                                    btn.OnMouseUp(column);
                                }
                            }
                        }

                        if (!handled && column == this.FirstVisibleColumn() && pLocation.X < this.StandardTreeOffset)
                        {
                            handled = true;
                            // The toggle starts true, so the first click collapses all and the
                            // next expands all.
                            if (m_bLastSettingWasAllCollapsed)
                            {
                                this.CollapseAll();
                            }
                            else
                            {
                                this.UnCollapseAll();
                            }
                            m_bLastSettingWasAllCollapsed = !m_bLastSettingWasAllCollapsed;
                        }

                        if (!handled && this.SortItems)
                        {
                            // A different column sorts ascending and regroups through
                            // ActiveColumnIndex. The same column flips direction by reversing the
                            // roots, and their children for registered columns, then lays out
                            // again without a full rebuild.
                            if (column != m_iActiveColumn)
                            {
                                m_bSortDirection = true;
                                this.ActiveColumnIndex = column;
                            }
                            else
                            {
                                this.m_bSortDirection = !m_bSortDirection;

                                this.m_oNodes.Reverse();
                                if (m_oSubsortableColumns.Contains(m_oColumns[m_iActiveColumn].Key))
                                {
                                    foreach (var child in m_oNodes)
                                    {
                                        child.Children.Reverse();
                                    }
                                }
                                this.RebuildLocations(true);
                            }
                        }
                    }
                    return true;
                }
                
                return false;
            }

            private bool ProcessMouseMoveColumnHeaders(Point pLocation) {
                // Handles header hover, resize drags and column drags on each move, and returns
                // true when the header has taken the move.
                bool overColumn = this.m_bShowHeader && (pLocation.Y > 0 && pLocation.Y < this.FullHeaderHeight);

                if (this.m_bResizingHeader) {
                    // Normally the edge is the right column's left side and the column left of it
                    // changes width; for the last visible column's right edge that column itself
                    // changes.
                    TLColumn colToResizeRight = this.m_oColumns[this.m_iHeaderInMotionRight];
                    TLColumn colToResizeLeft = this.m_oColumns[this.m_iHeaderInMotionLeft];

                    int updateHValue = colToResizeRight.X;

                    if (this.m_bHeaderWidthResizing) {
                        updateHValue = colToResizeRight.X + colToResizeRight.Width;
                        colToResizeLeft = colToResizeRight;
                    }

                    bool rebuilt = false;
                    // The width changes by the pointer's distance from the edge: edge at 200 and
                    // pointer at 230 adds 30. Shrinking stops at FullHeaderHeight; growing has no
                    // cap.
                    if (pLocation.X > updateHValue) {
                        colToResizeLeft.Width = pLocation.X - updateHValue + colToResizeLeft.Width;
                        this.RebuildLocations(true);
                        rebuilt = true;
                    }
                    else if (pLocation.X < updateHValue) {
                        colToResizeLeft.Width = colToResizeLeft.Width - (updateHValue - pLocation.X);
                        if (colToResizeLeft.Width < this.FullHeaderHeight) {
                            colToResizeLeft.Width = this.FullHeaderHeight;
                        }

                        this.RebuildLocations(true);
                        rebuilt = true;
                    }
                    // Every step lays out again and raises OnColumnResize.
                    if (rebuilt && this.OnColumnResize != null) this.OnColumnResize();
                    return true;
                }

                if (m_bMouseDown && m_iDragSourceIndex >= 0 && overColumn && m_bAllowHeaderReorder) {
                    // A press on a header column turns into a drag once the pointer moves more
                    // than 8 pixels on either axis, provided reordering is allowed.
                    if (Math.Abs(pLocation.X - m_oMouseDownPoint.X) > 8 || Math.Abs(pLocation.Y - m_oMouseDownPoint.Y) > 8)
                        this.m_bMovingHeader = true;
                }

                // Resizer state is recomputed from scratch on every move.
                this.m_bOverColumnResizer = false;
                int lastColIndex = 0;
                int lastVisibleIndex = this.LastVisibleColumn();
                int dragInsertIndex = -1;
                for (int i = 0; i < this.m_oColumns.Count; i++) {
                    TLColumn column = this.m_oColumns[i];
                    if (column.Visible) {
                        // With the option set, edges at x 0 are not grabbable. The band is open on
                        // both sides: with a 2-pixel offset and an edge at 200, pointers at 199,
                        // 200 and 201 qualify.
                        if (!SkipColumnResizerCheckWhenColumnXIsZero || column.X != 0) {
                            if (pLocation.X > column.X - COLUMN_GRAB_OFFSET &&
                                pLocation.X < column.X + COLUMN_GRAB_OFFSET) {
                                this.m_bOverColumnResizer = true;
                                // The left column is the previous visible one, or index 0 for the
                                // first.
                                this.m_iHeaderInMotionLeft = lastColIndex;
                                this.m_iHeaderInMotionRight = i;
                                this.m_bHeaderWidthResizing = false;
                            }
                            else if (m_bDrawLastColumnDivider && i == lastVisibleIndex && pLocation.X > column.X + column.Width - COLUMN_GRAB_OFFSET &&
                                     pLocation.X < column.X + column.Width + COLUMN_GRAB_OFFSET) {
                                this.m_bOverColumnResizer = true;
                                // For the last visible column's right edge, a column starting at x
                                // 0 records itself as the left index; either way the resize and
                                // double-click handlers use the right index, this column, because
                                // m_bHeaderWidthResizing is set.
                                this.m_iHeaderInMotionLeft = (column.X == 0) ? i : lastColIndex;
                                this.m_iHeaderInMotionRight = i;
                                this.m_bHeaderWidthResizing = true;
                            }
                        }
                        lastColIndex = i;

                        // During a drag the insert point is the first visible column whose
                        // midpoint lies right of the pointer.
                        if (m_bMovingHeader && dragInsertIndex < 0 && column.X + (column.Width / 2) > pLocation.X) {
                            dragInsertIndex = i;
                        }
                    }
                }
                for (int i = 0; i < this.m_oColumns.Count; i++) {
                    TLColumn column = this.m_oColumns[i];
                    if (column.Visible) {
                        foreach (TLColumnHeaderButton btn in column.HeaderButtons)
                        {
                            // Hover flags are all off during a resize or drag, and a caption
                            // counts as hovered only when none of its header buttons is.
                            btn.MouseOver = !this.m_bOverColumnResizer && !this.m_bMovingHeader && btn.Bounds.Contains(pLocation);
                        }
                        bool overFilter = pLocation.Y < this.FilterHeight;

                        column.MouseOverFilter = !this.m_bOverColumnResizer && !this.m_bMovingHeader && overFilter && pLocation.X > column.X && pLocation.X < column.X + column.Width &&
                                         overColumn;
                        column.MouseOver = !this.m_bOverColumnResizer && !this.m_bMovingHeader && !overFilter && pLocation.X > column.X && pLocation.X < column.X + column.Width &&
                                           overColumn &&
                                            !column.HeaderButtons.Any(b =>
                                                b.MouseOver);

                        // Called for its own hover tracking; the returned value is not used here.
                        column.CheckMouseOverMoreFilterIndicator(pLocation);
                    }
                }

                // A valid column has been selected as moving
                if (this.m_iDragSourceIndex < 0) {
                    // Without a drag source there is no drop marker.
                    dragInsertIndex = -1;
                }

                // There is no valid column for the start of a drag insertion index, let's assume it is last visible column
                else {
                    // Past every midpoint the drop goes after the last visible column, unless that
                    // column is the one being dragged.
                    if (m_bMovingHeader && dragInsertIndex < 0 && m_iDragSourceIndex != lastVisibleIndex) {
                        dragInsertIndex = lastVisibleIndex + 1;
                    }

                    if (dragInsertIndex >= 0) {
                        // we want to skip over the column being inserted
                        if (dragInsertIndex == this.m_iDragSourceIndex) {
                            dragInsertIndex = -1;
                        }
                        else {
                            for (int i = this.m_iDragSourceIndex + 1; i < this.m_oColumns.Count; i++) {
                                if (this.m_oColumns[i].Visible) {
                                    if (dragInsertIndex == i) {
                                        // snap to after this column wasn't true
                                        dragInsertIndex = -1;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }

                // A changed drop marker repaints; otherwise the cursor is set for dragging,
                // resizing or neither.
                if (this.m_iDragHeaderInsertIndex != dragInsertIndex) {
                    this.m_iDragHeaderInsertIndex = dragInsertIndex;
                    this.Invalidate();
                }

                else if (this.m_bMovingHeader && this.m_iDragSourceIndex >= 0) {
                    if(this.Cursor != Cursors.Hand) this.Cursor = Cursors.Hand;
                }

                else if (this.m_bOverColumnResizer) {
                    if(this.Cursor != CursorManager.ResizeVerticalSplitter)
                        this.Cursor = CursorManager.ResizeVerticalSplitter;
                }

                else {
                    if(this.Cursor != Cursors.Default)
                        this.Cursor = Cursors.Default;                    
                }

                // True while over an edge, inside the header band or dragging, which stops
                // OnMouseMove from handling rows.
                return this.m_bOverColumnResizer | overColumn || this.m_bMovingHeader;
            }

            private void TreeListView_MouseLeave(object sender, EventArgs e) {
                // Leaving the control ends press and resize state and clears every hover flag, so
                // no header part stays highlighted.
                this.m_bMouseDown = false;
                this.m_bResizingHeader = false;
                if(this.Cursor != Cursors.Default)
                    this.Cursor = Cursors.Default;

                for (int i = 0; i < this.m_oColumns.Count; i++) {
                    TLColumn column = this.m_oColumns[i];
                    column.MouseOver = false;
                    column.MouseOverFilter = false;
                    foreach (var columnHeaderButton in column.HeaderButtons)
                    {
                        columnHeaderButton.MouseOver = false;
                    }
                }
            }

            private int FindColumn(Point pPoint) {
                // Edges belong to no column: the strict comparisons return -1 exactly on a
                // boundary or outside every visible column.
                for (int i = 0; i < this.m_oColumns.Count; i++) {
                    TLColumn column = this.m_oColumns[i];
                    if (column.Visible && pPoint.X > column.X && pPoint.X < column.X + column.Width) {
                        return i;
                    }
                }
                return -1;
            }

            #endregion

            #region Keyboard Methods

            private void TLView_Resize(object sender, EventArgs e) {
                // Skipped while the constructor is still running.
                if (this.m_bLoaded) {
                    this.RebuildLocations(true);
                }
            }

            private void TLView_KeyDown(object sender, KeyEventArgs e) {
                // Modifier flags are taken from every key press, including ones handled below.
                this.m_bCTRLDown = (e.Modifiers & Keys.Control) == Keys.Control;
                this.m_bSHIFTDown = (e.Modifiers & Keys.Shift) == Keys.Shift;

                switch (e.KeyCode) {
                    case Keys.Left:
                    case Keys.Right: {
                            // Left and Right with no modifier both toggle the pivot row's collapse
                            // when it has children and return without OnKeyDownExtra. With
                            // modifiers they fall through to OnKeyDownExtra.
                            if (e.Modifiers == Keys.None) {
                                if (this.m_oPivotNode != null && this.m_oPivotNode.ChildCount > 0) {
                                    this.m_oPivotNode.Collapsed = !this.m_oPivotNode.Collapsed;
                                }
                                return;
                            }
                        }
                        break;

                    case Keys.Up: {
                            // Shift replaces the selection with the range from the pivot to the
                            // row above the cursor; ctrl moves only the cursor; a plain Up selects
                            // the row above the first selected one. OnKeyDownExtra is not raised
                            // for Up.
                            if (this.m_bSHIFTDown) {
                                if (this.m_oCursorNode != null) {
                                    TLNode node = this.GetPrevNonHiddenNode(this.m_oCursorNode);
                                    if (node != null) {
                                        this.ProcessSelectNode(node, false, true, ChangeMethodEnum.Keyboard);
                                        this.ScrollToNode(node, true);
                                    }
                                }
                            }
                            else {
                                if (this.m_bCTRLDown) {
                                    if (this.m_oCursorNode != null) {
                                        TLNode node = this.GetPrevNonHiddenNode(this.m_oCursorNode);
                                        if (node != null) {
                                            this.m_oCursorNode = node;
                                            this.ScrollToNode(this.m_oCursorNode, true);
                                        }
                                    }
                                    this.Invalidate();
                                    return;
                                }
                                this.Previous(ChangeMethodEnum.Keyboard);
                            }
                        }
                        return;

                    case Keys.Down: {
                            // Mirror of Up: shift extends to the row below the cursor, ctrl moves
                            // only the cursor, and a plain Down selects the row after the last
                            // selected one.
                            if (this.m_bSHIFTDown) {
                                if (this.m_oCursorNode != null) {
                                    TLNode node = this.GetNextNonHiddenNode(this.m_oCursorNode);
                                    if (node != null) {
                                        this.ProcessSelectNode(node, false, true, ChangeMethodEnum.Keyboard);
                                        this.ScrollToNode(node, true);
                                    }
                                }
                            }
                            else {
                                if (this.m_bCTRLDown) {
                                    if (this.m_oCursorNode != null) {
                                        TLNode node = this.GetNextNonHiddenNode(this.m_oCursorNode);
                                        if (node != null) {
                                            this.m_oCursorNode = node;
                                            this.ScrollToNode(this.m_oCursorNode, true);
                                        }
                                    }
                                    this.Invalidate();
                                    return;
                                }
                                this.Next(ChangeMethodEnum.Keyboard);
                            }
                        }
                        return;

                    case Keys.Space: {
                            // Space toggles the cursor row as a ctrl-click would.
                            if (m_oCursorNode != null) {
                                this.ProcessSelectNode(this.m_oCursorNode, true, false, ChangeMethodEnum.Keyboard);
                            }
                        }
                        return;

                    case Keys.PageUp: {
                            this.PageUp();
                        }
                        return;

                    case Keys.PageDown: {
                            this.PageDown();
                        }
                        return;
                    case Keys.A:
                    {
                        // Ctrl+A selects the visible roots, TLTree roots only when selectable, and
                        // their visible direct children; ctrl+shift+A selects only those children.
                        // The A key never reaches OnKeyDownExtra.
                        if (this.m_bCTRLDown && !this.m_bSHIFTDown)
                        {
                            this.SelectAllOrChildNodes(true, true);
                        }
                        else if (this.m_bCTRLDown && this.m_bSHIFTDown)
                        {
                            this.SelectAllOrChildNodes(false, true);
                        }

                    }
                    return;


                    case Keys.Escape: 
                        {
                            // Escape during a header drag clears the drag source and marker and
                            // reruns hover handling at the current pointer so the cursor and
                            // header flags update.
                            if(m_bMovingHeader)
                            {
                                m_iDragHeaderInsertIndex = -1;
                                m_iDragSourceIndex = -1;
                                ProcessMouseMoveColumnHeaders(this.PointToClient(Cursor.Position));
                                Invalidate();
                            }
                        }
                        break;

                    default:
                        break;
                }

                // Reached for Escape, modified Left or Right, and every key without a case above.
                if (OnKeyDownExtra != null)
                {
                    OnKeyDownExtra(sender, e);
                }
            }

            private void SelectAllOrChildNodes(bool pSelectAllNodes, bool pFireEvents)
            {
                var nodes = new List<TLNode>();
                foreach (var node in this.m_oNodes)
                {
                    if (node.Hidden)
                    {
                        continue;
                    }
                    TLTree tree = node as TLTree;
                    if (pSelectAllNodes)
                    {
                        if (tree == null || this.m_bAllowTreeSelection)
                        {
                            nodes.Add(node);
                        }
                    }

                    foreach (TLNode child in node.Children)
                    {
                        if (child.Hidden)
                        {
                            continue;
                        }
                        nodes.Add(child);
                    }
                }
 
                UpdateSelectedNodes(nodes, pFireEvents);
            }

            private void TLView_KeyUp(object sender, KeyEventArgs e) {
                // Any key release clears both modifier flags, whichever key it was. Arrow releases
                // are not forwarded to OnKeyUpExtra.
                m_bCTRLDown = false;
                m_bSHIFTDown = false;
                Keys code = e.KeyCode;
                if (code == Keys.Left || code == Keys.Right || code == Keys.Up || code == Keys.Down) {
                }
                else if (OnKeyUpExtra != null)
                {
                    OnKeyUpExtra(sender, e);
                }
            }

            protected override void OnLostFocus(EventArgs e)
            {
                // A modifier released while the control lacks focus sends it no KeyUp, so both
                // flags are cleared here.
                this.m_bCTRLDown = false;
                this.m_bSHIFTDown = false;
                base.OnLostFocus(e);
            }

            protected override bool IsInputKey(Keys keyData)
            {
                // Every key, arrows and Tab included, is treated as input and reaches KeyDown
                // instead of being used for focus navigation.
                return true;
            }
            #endregion

            #region Scrolling Callback Methods

            private void vScrollBar_Scroll(object sender, ScrollEventArgs e) {
                // The offset is the negated bar value; both user scrolling and the wheel animator
                // arrive here.
                this.m_iVScrollOffset = -e.NewValue;
                this.Invalidate();

                if (this.OnVorHScroll != null) {
                    this.OnVorHScroll();
                }
            }

            private void hScrollBar_Scroll(object sender, ScrollEventArgs e) {
                // Horizontal counterpart; OnVorHScroll fires for either bar.
                this.m_iHScrollOffset = -e.NewValue;
                this.Invalidate();

                if (this.OnVorHScroll != null) {
                    this.OnVorHScroll();
                }
            }

            private void vScrollBar_MouseCaptureChanged(object sender, EventArgs e) {
                // Takes focus back after the bar captures or releases the mouse, so keys reach the
                // view again.
                if (!this.Focused) {
                    this.Focus();
                }
            }
            #endregion


            public IEnumerable<TLNode> GetBreadthFirstIteratorForManualNodes()
            {
                // Level-order walk over the manual roots: all roots, then their children, then
                // grandchildren.
                Queue<TLNode> bfs = new Queue<TLNode>(Nodes);
                while(bfs.Any())
                {
                    var currentNode = bfs.Dequeue();
                    yield return currentNode;
                    foreach (var node in currentNode.Children)
                        bfs.Enqueue(node);
                }
            }

            public IEnumerable<TLNode> GetDepthFirstIteratorForManualNodes() {
                // Stack's constructor pushes the roots in order, so the last root comes out first,
                // and each node's children are visited last to first. Roots [A, B] with A > [C, D]
                // give B, A, D, C.
                Stack<TLNode> dfs = new Stack<TLNode>(Nodes);
                while (dfs.Any()) {
                    var currentNode = dfs.Pop();
                    yield return currentNode;
                    foreach (var node in currentNode.Children)
                        dfs.Push(node);
                }
            }

            public bool LimitTextBoxComparison { get; set; }

            /// <summary>
            /// State of the header collapse-all toggle: true means the next click collapses
            /// everything. It is passed to the first visible header when painting.
            /// </summary>
            private bool m_bLastSettingWasAllCollapsed = true;

            /// <summary>
            /// -1 marks no value for the highlight column, the cached text height, the drag marker
            /// and the drag source.
            /// </summary>
            private int _highlightColumnIndex = -1;
            private int m_iStandardTextHeight = -1;
            private int m_iDragHeaderInsertIndex = -1;
            private int m_iDragSourceIndex = -1;

            /// <summary>
            /// When true, edges at x 0 never count as resize handles.
            /// </summary>
            public bool SkipColumnResizerCheckWhenColumnXIsZero { get; set; }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Unhooks the theme handler added in the constructor.
                    BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
                }
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            #region Component Designer generated code

            /// <summary>
            /// Designer layout. The holder is docked right across the full 272-pixel height with
            /// the vertical bar and the bottom-docked spacer inside it, and the horizontal bar
            /// docked at the bottom takes the remaining 599 pixels of width.
            /// </summary>
            private void InitializeComponent()
            {
                this.vScrollBar = new System.Windows.Forms.VScrollBar();
                this.hScrollBar = new System.Windows.Forms.HScrollBar();
                this.panelVScrollBarHolder = new System.Windows.Forms.Panel();
                this.panelScrollSpacer = new System.Windows.Forms.Panel();
                this.panelVScrollBarHolder.SuspendLayout();
                this.SuspendLayout();
                // 
                // vScrollBar
                // 
                this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
                this.vScrollBar.Location = new System.Drawing.Point(0, 0);
                this.vScrollBar.Name = "vScrollBar";
                this.vScrollBar.Size = new System.Drawing.Size(21, 251);
                this.vScrollBar.TabIndex = 0;
                this.vScrollBar.MouseCaptureChanged += new System.EventHandler(this.vScrollBar_MouseCaptureChanged);
                this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
                // 
                // hScrollBar
                // 
                this.hScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
                this.hScrollBar.Location = new System.Drawing.Point(0, 251);
                this.hScrollBar.Name = "hScrollBar";
                this.hScrollBar.Size = new System.Drawing.Size(599, 21);
                this.hScrollBar.TabIndex = 1;
                this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar_Scroll);
                // 
                // panelVScrollBarHolder
                // 
                this.panelVScrollBarHolder.Controls.Add(this.vScrollBar);
                this.panelVScrollBarHolder.Controls.Add(this.panelScrollSpacer);
                this.panelVScrollBarHolder.Dock = System.Windows.Forms.DockStyle.Right;
                this.panelVScrollBarHolder.Location = new System.Drawing.Point(599, 0);
                this.panelVScrollBarHolder.Name = "panelVScrollBarHolder";
                this.panelVScrollBarHolder.Size = new System.Drawing.Size(21, 272);
                this.panelVScrollBarHolder.TabIndex = 2;
                // 
                // panelScrollSpacer
                // 
                this.panelScrollSpacer.BackColor = System.Drawing.SystemColors.Control;
                this.panelScrollSpacer.Dock = System.Windows.Forms.DockStyle.Bottom;
                this.panelScrollSpacer.Location = new System.Drawing.Point(0, 251);
                this.panelScrollSpacer.Name = "panelScrollSpacer";
                this.panelScrollSpacer.Size = new System.Drawing.Size(21, 21);
                this.panelScrollSpacer.TabIndex = 1;
                // 
                // TLView
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.BackColor = System.Drawing.SystemColors.Window;
                this.Controls.Add(this.hScrollBar);
                this.Controls.Add(this.panelVScrollBarHolder);
                this.DoubleBuffered = true;
                this.Name = "TLView";
                this.Size = new System.Drawing.Size(620, 272);
                this.Load += new System.EventHandler(this.TreeListView_Load);
                this.Resize += new System.EventHandler(this.TLView_Resize);
                this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TLView_KeyUp);
                this.MouseLeave += new System.EventHandler(this.TreeListView_MouseLeave);
                this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TLView_KeyDown);
                this.panelVScrollBarHolder.ResumeLayout(false);
                this.ResumeLayout(false);
            }

            #endregion

            /// <summary>
            /// Stored by UpdateDPI; both start at 96 in the constructor.
            /// </summary>
            private float m_fDpiX;
            private float m_fDpiY;
            private bool m_bDrawTreeSeparators;
            private bool _useBoldInTLTree;
            private Font _boldFont;
            private Font m_oThemeFont;
            private int m_iPreferredHeight;
            /// <summary>
            /// Tooltip configured in the constructor and driven by ShowToolTip and HideToolTip.
            /// </summary>
            private ToolTip m_oToolTip;
            /// <summary>
            /// Gives accessibility clients an outline whose items are the root rows.
            /// </summary>
            protected override AccessibleObject CreateAccessibilityInstance()
            {
                return new TLViewAccessibleObject(this);
            }

            /// <summary>
            /// Accessible view: role Outline, a fixed name, and a fresh TLNodeAccessibleObject for
            /// a root on each GetChild call.
            /// </summary>
            internal class TLViewAccessibleObject : ControlAccessibleObject
            {
                TLView _treeView;
                public TLViewAccessibleObject(TLView owner)
                    : base(owner)
                {
                    _treeView = owner;
                }

                public override AccessibleRole Role
                {
                    get { return AccessibleRole.Outline; }
                }

                public override string Name
                {
                    get { return "TLView"; }
                }

                public override AccessibleObject GetChild(int index)
                {
                    // Indexes outside Nodes throw from the list indexer. No parent object is
                    // passed, so the row's Parent is resolved from its node.
                    return new TLNodeAccessibleObject(_treeView.Nodes[index],null, this);
                }

                public override int GetChildCount()
                {
                    return _treeView.Nodes.Count;
                }
            }

            internal class TLNodeAccessibleObject : AccessibleObject
            {
                private TLNode _tlNode;
                private TLNodeAccessibleObject _parent;
                private TLViewAccessibleObject _owner;

                public TLNodeAccessibleObject(TLNode tlNode, TLNodeAccessibleObject parent, TLViewAccessibleObject owner)
                {
                    _tlNode = tlNode;
                    _parent = parent;
                    _owner = owner;
                }

                public override Rectangle Bounds
                {
                    get
                    {
                        // Empty while the view is hidden; otherwise the row's client rectangle
                        // converted to screen coordinates.
                        if (!_tlNode.TLView.Visible)
                        {
                            return Rectangle.Empty;
                        }
                        Rectangle subItemBounds = _tlNode.Rectangle;
                        Rectangle collapseButtonBounds = _tlNode.ImageLocation;

                        return _tlNode.TLView.RectangleToScreen(subItemBounds);
                    }
                }

                public override string Name
                {
                    get
                    {
                        return "TLNode";
                    }
                }

                public override AccessibleObject Parent
                {
                    // Rows whose parent node is a root, and rows with no parent, report the view
                    // object as their parent; deeper rows reuse the given parent object or wrap
                    // their parent node anew.
                    get
                    {
                        if(_tlNode.Parent != null)
                        {
                            if (!_tlNode.Parent.IsRootNode())
                            {
                                if (_parent == null)
                                    return new TLNodeAccessibleObject(_tlNode.Parent, null, _owner);
                                else
                                {
                                    return _parent;
                                }
                            }
                            else
                            {
                                return _owner;
                            }
                        }
                        else
                        {
                            return _owner;
                        }
                    }
                }

                /// <summary>
                /// When the node has any sub-items, the first SubItems.Count indexes are its cells,
                /// null for an empty padded cell, and the rest its child rows. With 3 sub-items and
                /// 2 children, 0..2 are cells and 3..4 are rows, matching GetChildCount.
                /// </summary>
                public override AccessibleObject GetChild(int index)
                {
                    int countOffset = 0;
                    if(_tlNode.SubItemCount > 0)
                    {
                        countOffset = _tlNode.SubItems.Count;
                    }
                    if (index < countOffset)
                    {
                        ATLSubItem subItem = _tlNode.SubItems[index];
                        if (subItem == null) return null;
                        // Sub-item objects are created with a null parent, so their Parent
                        // property returns null; an empty padded cell yields no object at all.
                        return SubItemAccessibleObjectFactory.CreateAccessibleObject(subItem, null, _owner);
                    }
                    else
                    {
                        // Indexes past the cells address child rows, offset by the cell count.
                        return new TLNodeAccessibleObject(_tlNode.Children[index - countOffset], null, _owner);
                    }
                }

                public override AccessibleRole Role
                {
                    get
                    {
                        return AccessibleRole.OutlineItem;
                    }
                }

                public override int GetChildCount()
                {
                    // Cells first, then child rows, matching GetChild's numbering.
                    return _tlNode.Children.Count + _tlNode.SubItems.Count;
                }
            }

            /// <summary>
            /// Picks the accessible wrapper by the sub-item's runtime type; the first matching
            /// check in this order wins, and any other type gets the generic cell.
            /// </summary>
            internal class SubItemAccessibleObjectFactory
            {
                public static AccessibleObject CreateAccessibleObject(ATLSubItem subItem, 
                    TLNodeAccessibleObject parent, TLViewAccessibleObject owner)
                {
                    if (subItem is TLSubItemCheckbox)
                    {
                        return new TLSubItemCheckboxAccessibleObject((TLSubItemCheckbox)subItem, parent, owner);
                    }
                    else if (subItem is TLSubItemColor)
                    {
                        return new TLSubItemColorAccesibleObject((TLSubItemColor)subItem, parent, owner);
                    }
                    else if (subItem is TLSubItemCombobox)
                    {
                        return new TLSubItemComboboxAccesibleObject((TLSubItemCombobox)subItem, parent, owner);
                    }
                    else if (subItem is TLSubItemDate)
                    {
                        return new TLSubItemDateAccesibleObject((TLSubItemDate)subItem, parent, owner);
                    }
                    else if (subItem is TLSubItemTextbox)
                    {
                        return new TLSubItemTextboxAccesibleObject((TLSubItemTextbox)subItem, parent, owner);
                    }
                    else
                    {
                        return new ATLSubItemAllAccessibleObject(subItem, parent, owner);
                    }
                }
            }

            /// <summary>
            /// Generic cell: role Cell, the runtime type name as Name, ToString as Value, bounds
            /// converted to screen through the owning node's view, and no hit testing.
            /// </summary>
            internal class ATLSubItemAllAccessibleObject : AccessibleObject
            {
                protected ATLSubItem _subItem;
                protected TLNodeAccessibleObject _parent;
                protected TLViewAccessibleObject _owner;

                public ATLSubItemAllAccessibleObject(ATLSubItem subItem, TLNodeAccessibleObject parent, TLViewAccessibleObject owner)
                {
                    _subItem = subItem;
                    _owner = owner;
                    _parent = parent;
                }

                public override Rectangle Bounds
                {
                    get
                    {
                        //Converting to Screen Coordinates
                        Rectangle subItemBounds = _subItem.Rectangle;
                        return _subItem.Parent.TLView.RectangleToScreen(subItemBounds);
                    }
                }

                public override AccessibleRole Role
                {
                    get
                    {
                        return AccessibleRole.Cell;
                    }
                }
                public override string Name
                {
                    get
                    {
                        // Reports the concrete sub-item class name rather than any cell content.
                        return _subItem.GetType().Name;
                    }
                }
                public override string Value
                {
                    get
                    {
                        return _subItem.ToString();
                    }
                }

                public override AccessibleObject Parent
                {
                    get
                    {
                        return _parent;
                    }
                }

                /// <summary>
                /// Returns null, so hit tests never resolve to a cell.
                /// </summary>
                public override AccessibleObject HitTest(int x, int y)
                {
                    return null;
                }
            }

            /// <summary>
            /// Checkbox cells report Checked or Unchecked, use the CheckButton role, and take their
            /// Name from the sub-item's ToString.
            /// </summary>
            internal class TLSubItemCheckboxAccessibleObject : ATLSubItemAllAccessibleObject
            {
                public TLSubItemCheckboxAccessibleObject(TLSubItemCheckbox subItem, TLNodeAccessibleObject parent, 
                    TLViewAccessibleObject owner) : base(subItem, parent, owner){}
                public override string Name
                {
                    get
                    {
                        return ((TLSubItemCheckbox)_subItem).ToString();
                    }
                }

                public override string Value
                {
                    get
                    {
                        if(!((TLSubItemCheckbox)_subItem).Checked)
                        {
                            return "Unchecked";
                        }
                        else
                        {
                            return "Checked";
                        }
                    }
                    // Compared case-insensitively: only checked sets the box, and any other text,
                    // Unchecked included, clears it.
                    set
                    {
                        ((TLSubItemCheckbox)_subItem).Checked = value.ToLower().Equals("checked") ? true : false;
                    }
                }
                public override AccessibleRole Role
                {
                    get
                    {
                        return AccessibleRole.CheckButton;
                    }
                }
            }

            /// <summary>
            /// ColorTranslator.ToHtml gives named colors by name and others as #RRGGBB.
            /// </summary>
            internal class TLSubItemColorAccesibleObject : ATLSubItemAllAccessibleObject
            {
                public TLSubItemColorAccesibleObject(TLSubItemColor subItem, TLNodeAccessibleObject parent,
                    TLViewAccessibleObject owner) : base(subItem, parent, owner) {}
                public override string Name
                {
                    get
                    {
                        return "TLSubItemColor";
                    }
                }

                public override string Value
                {
                    get
                    {
                        return System.Drawing.ColorTranslator.ToHtml(((TLSubItemColor)_subItem).Color);
                    }
                }
            }

            /// <summary>
            /// Value is the selected item's ToString and the role is ComboBox.
            /// </summary>
            internal class TLSubItemComboboxAccesibleObject : ATLSubItemAllAccessibleObject
            {
                public TLSubItemComboboxAccesibleObject(TLSubItemCombobox subItem, TLNodeAccessibleObject parent,
                    TLViewAccessibleObject owner) : base(subItem, parent, owner) { }
                public override string Name
                {
                    get
                    {
                        return "TLSubItemCombobox";
                    }
                }

                public override string Value
                {
                    get
                    {
                        return ((TLSubItemCombobox)_subItem).SelectedItem.ToString();
                    }
                }

                public override AccessibleRole Role
                {
                    get
                    {
                        return AccessibleRole.ComboBox;
                    }
                }
            }

            /// <summary>
            /// Date cells keep the generic Cell role and use the sub-item's ToString as Value.
            /// </summary>
            internal class TLSubItemDateAccesibleObject : ATLSubItemAllAccessibleObject
            {
                public TLSubItemDateAccesibleObject(TLSubItemDate subItem, TLNodeAccessibleObject parent,
                    TLViewAccessibleObject owner) : base(subItem, parent, owner) { }
                public override string Name
                {
                    get
                    {
                        return "TLSubItemDate";
                    }
                }

                public override string Value
                {
                    get
                    {
                        return ((TLSubItemDate)_subItem).ToString();
                    }
                }
            }

            /// <summary>
            /// Value reads and writes the textbox Text, so accessibility clients can both read and
            /// edit the cell.
            /// </summary>
            internal class TLSubItemTextboxAccesibleObject : ATLSubItemAllAccessibleObject
            {

                public TLSubItemTextboxAccesibleObject(TLSubItemTextbox subItem, TLNodeAccessibleObject parent,
                    TLViewAccessibleObject owner) : base(subItem, parent, owner) { }
                public override string Name
                {
                    get
                    {
                        return "TLSubItemTextbox";
                    }
                }

                public override string Value
                {
                    get
                    {
                        return ((TLSubItemTextbox)_subItem).Text;
                    }
                    set
                    {
                        ((TLSubItemTextbox)_subItem).Text = value;
                    }
                }
            }

        }
}
