// The tree-list view control of this folder, as its TLNode/TLTree/TLColumn/ATLSubItem/TLSubItem* and
// 151_SelviDex's batch list use it: it holds the columns and the root nodes, lays the rows out
// (TLNode.BuildLocations) under a header and scrolls them vertically, paints header, rows and sub-items,
// passes mouse clicks to the nodes (expand/collapse, selection with Ctrl/Shift), keeps the selection and
// raises the selection, collapse, sub-item and header-button events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Plugins.UI.Themes;
using Mirilix.Plugins.UI.Utilities;

namespace Mirilix.Plugins.UI.WinForms.TreeListView
{
  public class TLView : UserControl
  {
    public enum ChangeMethodEnum { Mouse, Unknown }

    /// <summary>Where a point lies: on the upper or lower half of a row, or on no row.</summary>
    public enum MouseNodePositionEnum { FirstHalf, LastHalf, OnWhiteSpace }

    public event Action<List<TLNode>, ChangeMethodEnum> OnSelectedNodesChanged;
    public event Action<TLNode> OnNodeCollapseChanged;
    public event Action<ATLSubItem, MouseEventArgs> OnSubItemMouseDown;
    public event Action<TLSubItemCheckbox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs> OnSubItemCheckBoxCheckChanged;
    public event Action<TLColumn, int> OnDropDownButtonClick;

    public VScrollBar vScrollBar;

    private readonly List<TLColumn> m_oColumns = new List<TLColumn>();
    private readonly List<TLNode> m_oNodes = new List<TLNode>();
    private List<TLNode> m_oSelectedNodes = new List<TLNode>();
    private TLNode m_oPivotNode;
    private TLNode m_oCursorNode;
    private int m_iVerticalOffset;
    private int m_iStandardTextHeight = -1;
    private Font m_oBoldFont;
    private TLColumnHeaderButton m_oPressedButton;

    public TLView()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
      vScrollBar = new VScrollBar { Dock = DockStyle.Right, Visible = false };
      vScrollBar.ValueChanged += (s, e) => { m_iVerticalOffset = -vScrollBar.Value; Invalidate(); };
      Controls.Add(vScrollBar);

      ShowHeader = true;
      SortItems = true;
      SortDirection = true;
      WordWrap = true;
      UIBackgroundBrush = new SolidBrush(BBTheme.Theme.UIBackgroundColor);
      SelectionBrush = new SolidBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.SelectedOpacity));
      OutlineBrush = new SolidBrush(BBTheme.Theme.ControlOutlineColor);
    }

    #region What the nodes, columns and sub-items read

    public List<TLColumn> TLColumns { get { return m_oColumns; } }
    /// <summary>Root nodes, in row order.</summary>
    public List<TLNode> Nodes { get { return m_oNodes; } }
    public List<TLNode> SelectedNodes { get { return m_oSelectedNodes; } }
    public TLNode PivotNode { get { return m_oPivotNode; } }
    public TLNode CursorNode { get { return m_oCursorNode; } }
    public TLNode HighlightNode { get; set; }

    /// <summary>Index of the column the rows are sorted by; true SortDirection is ascending.</summary>
    public int ActiveColumn { get; set; }
    public bool SortDirection { get; set; }
    public bool SortItems { get; set; }
    public bool SortChildren { get; set; }
    public Comparison<ATLSubItem> ChildrenSortComparison { get; set; }
    public bool ShowNodesWithNoChildren { get; set; }
    public bool AllowTreeSelection { get; set; }
    public bool AllowTreeRightClick { get; set; }
    public bool DrawTreeSeparators { get; set; }
    public bool ShowHeader { get; set; }
    public bool UseBoldInTLTree { get; set; }
    public bool WordWrap { get; set; }
    public bool FilteringEnabled { get; set; }
    /// <summary>While set, RebuildLocations lays nothing out and adding a child does not sort.</summary>
    public bool RebuildSuspended { get; set; }

    public SolidBrush UIBackgroundBrush { get; private set; }
    public SolidBrush SelectionBrush { get; private set; }
    public SolidBrush OutlineBrush { get; private set; }
    public Color TextColor { get { return Enabled ? BBTheme.Theme.PrimaryTextColor : BBTheme.Theme.DisabledColor; } }
    public Font BoldFont { get { return m_oBoldFont ?? (m_oBoldFont = new Font(Font, FontStyle.Bold)); } }

    public bool CTRLDown { get { return (ModifierKeys & Keys.Control) == Keys.Control; } }
    public bool SHIFTDown { get { return (ModifierKeys & Keys.Shift) == Keys.Shift; } }

    public int StandardTextHeight
    {
      get
      {
        if (m_iStandardTextHeight == -1)
        {
          m_iStandardTextHeight = DrawingUtil.GetStandardTextHeight(Font);
        }
        return m_iStandardTextHeight;
      }
    }
    public int StandardTreeOffset { get { return DrawingUtil.COLLAPSE_BUTTON_SIZE * 2 + DrawingUtil.BUTTON_SPACER; } }
    public int HeaderHeight { get { return FormsUtil.ScaleUIHiRes(35); } }
    /// <summary>Rows are not scrolled sideways: columns wider than the view are cut off.</summary>
    public int HScrollOffset { get { return 0; } }
    /// <summary>0 or negative: how far the rows are scrolled up.</summary>
    public int VScrollOffset { get { return m_iVerticalOffset; } }
    public int AdjustedHeight { get { return Height; } }
    private int AdjustedWidth { get { return Width - (vScrollBar.Visible ? vScrollBar.Width : 0); } }
    private int RowsTop { get { return ShowHeader ? HeaderHeight : 0; } }

    public bool CheckRootNode(TLNode pNode)
    {
      return m_oNodes.Contains(pNode);
    }

    public int FirstVisibleColumn()
    {
      return m_oColumns.FindIndex(c => c.Visible);
    }

    #endregion

    #region Nodes

    public void InsertManualNode(int pIndex, TLNode pNode)
    {
      AttachColumns();
      if (pIndex >= m_oNodes.Count)
      {
        m_oNodes.Add(pNode);
      }
      else
      {
        m_oNodes.Insert(pIndex, pNode);
      }
      pNode.AttachTreeListView(this);
      RebuildLocations(true);
    }

    public void RemoveManualNode(TLNode pNode, bool pInvalidate)
    {
      if (m_oNodes.Remove(pNode))
      {
        pNode.DettachTreeListView(this);
        if (m_oPivotNode == pNode) m_oPivotNode = null;
        if (m_oCursorNode == pNode) m_oCursorNode = null;
        RebuildLocations(pInvalidate);
      }
    }

    public void CollapseAll()
    {
      SetCollapseAll(m_oNodes, true);
      RebuildLocations(true);
    }

    public void UnCollapseAll()
    {
      SetCollapseAll(m_oNodes, false);
      RebuildLocations(true);
    }

    private static void SetCollapseAll(List<TLNode> pNodes, bool pCollapsed)
    {
      foreach (TLNode lNode in pNodes)
      {
        if (lNode.ChildCount > 0) lNode.SetCollapse(pCollapsed);
        SetCollapseAll(lNode.Children, pCollapsed);
      }
    }

    /// <summary>The rows as shown, top to bottom: hidden nodes and children of collapsed nodes left out,
    /// group trees left out unless they can be selected.</summary>
    private List<TLNode> GetShownNodes()
    {
      List<TLNode> lRows = new List<TLNode>();
      foreach (TLNode lNode in m_oNodes) AddShown(lRows, lNode);
      return lRows;
    }

    private void AddShown(List<TLNode> pRows, TLNode pNode)
    {
      if (pNode.Hidden) return;
      if (!(pNode is TLTree) || AllowTreeSelection) pRows.Add(pNode);
      if (pNode.Collapsed) return;
      foreach (TLNode lChild in pNode.Children) AddShown(pRows, lChild);
    }

    public TLNode GetNextNonHiddenNode(TLNode pNode)
    {
      List<TLNode> lRows = GetShownNodes();
      int lIndex = lRows.IndexOf(pNode);
      return (lIndex >= 0 && lIndex + 1 < lRows.Count) ? lRows[lIndex + 1] : null;
    }

    public TLNode GetPrevNonHiddenNode(TLNode pNode)
    {
      List<TLNode> lRows = GetShownNodes();
      int lIndex = lRows.IndexOf(pNode);
      return (lIndex > 0) ? lRows[lIndex - 1] : null;
    }

    public TLNode FindNodeFromPoint(Point pPoint, out MouseNodePositionEnum pNodePosition)
    {
      pNodePosition = MouseNodePositionEnum.OnWhiteSpace;
      if (pPoint.Y < RowsTop) return null;
      foreach (TLNode lNode in m_oNodes)
      {
        Rectangle lRect;
        TLNode lFound = lNode.FindNodeFromPoint(pPoint, out lRect);
        if (lFound != null)
        {
          pNodePosition = (pPoint.Y < lRect.Y + lRect.Height / 2) ? MouseNodePositionEnum.FirstHalf : MouseNodePositionEnum.LastHalf;
          return lFound;
        }
      }
      return null;
    }

    #endregion

    #region Layout and scrolling

    /// <summary>Columns in TLColumns that are not bound to this view yet are bound here.</summary>
    private void AttachColumns()
    {
      foreach (TLColumn lColumn in m_oColumns)
      {
        if (lColumn.TLView != this) lColumn.AttachTLView(this);
      }
    }

    /// <summary>Places the columns side by side and every shown row under the header, then sets the
    /// vertical scroll bar for the height of all rows.</summary>
    public void RebuildLocations(bool pInvalidate)
    {
      if (RebuildSuspended) return;
      AttachColumns();

      int lX = 0;
      foreach (TLColumn lColumn in m_oColumns)
      {
        if (lColumn.Visible)
        {
          lColumn.SetX(lX);
          lX += lColumn.Width;
        }
      }
      int lWidth = Math.Max(lX, AdjustedWidth);

      int lRowIndex = 0;
      int lY = RowsTop;
      for (int lRoot = 0; lRoot < m_oNodes.Count; lRoot++)
      {
        lY += m_oNodes[lRoot].BuildLocations(lY, StandardTreeOffset, lWidth, ref lRowIndex, lRoot);
      }

      // The header stays put; only the rows below it scroll.
      int lContent = lY - RowsTop;
      int lPage = Height - RowsTop;
      if (lPage > 0 && lContent > lPage)
      {
        vScrollBar.Minimum = 0;
        vScrollBar.Maximum = lContent;
        vScrollBar.LargeChange = lPage;
        vScrollBar.SmallChange = StandardTextHeight;
        vScrollBar.Visible = true;
        int lMax = lContent - lPage;
        if (-m_iVerticalOffset > lMax) m_iVerticalOffset = -lMax;
        vScrollBar.Value = -m_iVerticalOffset;
      }
      else
      {
        vScrollBar.Visible = false;
        m_iVerticalOffset = 0;
      }

      if (pInvalidate) Invalidate();
    }

    /// <summary>Scrolls until the node's row is between the header and the bottom edge.</summary>
    /// <returns>Whether the row could be brought into view.</returns>
    public bool ForceNodeVisible(TLNode pNode, bool pInvalidate)
    {
      if (pNode == null || pNode.TLView != this) return false;
      Rectangle lRect = pNode.BaseRectangle;
      int lOffset = m_iVerticalOffset;
      if (lRect.Y < RowsTop)
      {
        lOffset += RowsTop - lRect.Y;
      }
      else if (lRect.Bottom > AdjustedHeight)
      {
        lOffset -= lRect.Bottom - AdjustedHeight;
      }
      int lMax = vScrollBar.Visible ? vScrollBar.Maximum - vScrollBar.LargeChange : 0;
      if (-lOffset < 0 || -lOffset > lMax) return false;
      m_iVerticalOffset = lOffset;
      if (vScrollBar.Visible) vScrollBar.Value = -lOffset;
      if (pInvalidate) Invalidate();
      return true;
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      RebuildLocations(true);
    }

    protected override void OnFontChanged(EventArgs e)
    {
      m_iStandardTextHeight = -1;
      m_oBoldFont = null;
      base.OnFontChanged(e);
      RebuildLocations(true);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      if (vScrollBar.Visible)
      {
        int lMax = vScrollBar.Maximum - vScrollBar.LargeChange;
        vScrollBar.Value = Math.Max(0, Math.Min(lMax, vScrollBar.Value - Math.Sign(e.Delta) * 3 * vScrollBar.SmallChange));
      }
      base.OnMouseWheel(e);
    }

    #endregion

    #region Selection

    /// <summary>A click on a node: alone it selects only that node; Ctrl adds or takes it away; Shift
    /// selects the shown rows from the pivot node to it (Ctrl+Shift adds them).</summary>
    public void ProcessSelectNode(TLNode pNode, bool pControl, bool pShift, ChangeMethodEnum pMethod)
    {
      if (pNode == null) return;

      if (pShift && m_oPivotNode != null && m_oPivotNode.TLView == this)
      {
        if (!pControl) m_oSelectedNodes.Clear();
        List<TLNode> lRows = GetShownNodes();
        int lFrom = lRows.IndexOf(m_oPivotNode);
        int lTo = lRows.IndexOf(pNode);
        if (lFrom < 0 || lTo < 0)
        {
          lFrom = lTo = Math.Max(lFrom, lTo);
        }
        for (int i = Math.Min(lFrom, lTo); i >= 0 && i <= Math.Max(lFrom, lTo); i++)
        {
          if (!m_oSelectedNodes.Contains(lRows[i])) m_oSelectedNodes.Add(lRows[i]);
        }
        if (!m_oSelectedNodes.Contains(pNode)) m_oSelectedNodes.Add(pNode);
      }
      else if (pControl)
      {
        m_oPivotNode = pNode;
        if (!m_oSelectedNodes.Remove(pNode)) m_oSelectedNodes.Add(pNode);
      }
      else
      {
        m_oPivotNode = pNode;
        m_oCursorNode = pNode;
        if (m_oSelectedNodes.Count == 1 && m_oSelectedNodes[0] == pNode) return;
        m_oSelectedNodes.Clear();
        m_oSelectedNodes.Add(pNode);
      }
      m_oCursorNode = pNode;
      m_oSelectedNodes.Sort();
      NotifySelectionChanged(pMethod);
    }

    /// <summary>Selects only this node, without the selection event (null clears the selection).</summary>
    public TLNode SelectedNode
    {
      get { return m_oSelectedNodes.Count == 0 ? null : m_oSelectedNodes[0]; }
      set
      {
        m_oSelectedNodes.Clear();
        if (value != null) m_oSelectedNodes.Add(value);
        m_oPivotNode = value;
        m_oCursorNode = value;
        Invalidate();
      }
    }

    /// <summary>Adds the node to the selection (null clears it) and, if asked, raises the event.</summary>
    public void UpdateSelectedNode(TLNode pNode, bool pFireEvents)
    {
      if (pNode == null)
      {
        m_oSelectedNodes.Clear();
      }
      else if (!m_oSelectedNodes.Contains(pNode))
      {
        m_oSelectedNodes.Add(pNode);
        m_oSelectedNodes.Sort();
      }
      if (pFireEvents) NotifySelectionChanged(ChangeMethodEnum.Unknown);
      else Invalidate();
    }

    private void NotifySelectionChanged(ChangeMethodEnum pMethod)
    {
      Invalidate();
      OnSelectedNodesChanged?.Invoke(m_oSelectedNodes, pMethod);
    }

    #endregion

    #region Events raised for the nodes and columns

    public void DoNodeCollapseChanged(TLNode pNode)
    {
      OnNodeCollapseChanged?.Invoke(pNode);
    }

    public void DoSubItemMouseDown(ATLSubItem pSubItem, MouseEventArgs e)
    {
      OnSubItemMouseDown?.Invoke(pSubItem, e);
    }

    public void DoSubItemCheckBoxCheckChanged(TLSubItemCheckbox pCheckBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
    {
      OnSubItemCheckBoxCheckChanged?.Invoke(pCheckBox, e);
      Invalidate();
    }

    public void OnOnDropDownButtonClick(TLColumn pColumn, int pIndex)
    {
      OnDropDownButtonClick?.Invoke(pColumn, pIndex);
    }

    #endregion

    #region Mouse and painting

    private int HeaderColumnAt(Point pPoint)
    {
      if (!ShowHeader || pPoint.Y >= HeaderHeight || m_oColumns.Count == 0 || m_oColumns[0].TLView != this) return -2;
      return m_oColumns.FindIndex(c => c.Visible && pPoint.X >= c.X && pPoint.X < c.X + c.Width);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      Focus();
      int lColumn = HeaderColumnAt(e.Location);
      if (lColumn != -2)
      {
        if (lColumn >= 0)
        {
          m_oPressedButton = m_oColumns[lColumn].HeaderButtons.Find(b => b.VisibleCheck() && b.Bounds.Contains(e.Location));
          if (m_oPressedButton != null) m_oPressedButton.MouseDown = true;
        }
      }
      else
      {
        bool lHandled = false;
        foreach (TLNode lNode in m_oNodes.ToArray())
        {
          if (lNode.ProcessMouseDown(e))
          {
            lHandled = true;
            break;
          }
        }
        // A left click below or between the rows clears the selection.
        if (!lHandled && e.Button == MouseButtons.Left && m_oSelectedNodes.Count > 0)
        {
          m_oSelectedNodes.Clear();
          m_oPivotNode = null;
          NotifySelectionChanged(ChangeMethodEnum.Mouse);
        }
        Invalidate();
      }
      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      int lColumn = HeaderColumnAt(e.Location);
      if (m_oPressedButton != null)
      {
        TLColumnHeaderButton lButton = m_oPressedButton;
        m_oPressedButton = null;
        if (lButton.Bounds.Contains(e.Location)) lButton.OnMouseUp(m_oColumns.IndexOf(lButton.Column));
        else lButton.MouseDown = false;
      }
      else if (lColumn >= 0)
      {
        if (SortItems) SortByColumn(lColumn);
      }
      else if (lColumn == -2)
      {
        foreach (TLNode lNode in m_oNodes.ToArray())
        {
          if (lNode.ProcessMouseUp(e)) break;
        }
        Invalidate();
      }
      base.OnMouseUp(e);
    }

    /// <summary>A header click sorts the rows by that column, the second click on it the other way.</summary>
    private void SortByColumn(int pColumn)
    {
      SortDirection = (pColumn == ActiveColumn) ? !SortDirection : true;
      ActiveColumn = pColumn;
      List<TLNode> lRoots = m_oNodes.FindAll(n => n.GetSubItem(pColumn) != null);
      if (lRoots.Count == m_oNodes.Count)
      {
        lRoots.Sort((x, y) => x.GetSubItem(pColumn).CompareTo(y.GetSubItem(pColumn)));
        if (!SortDirection) lRoots.Reverse();
        m_oNodes.Clear();
        m_oNodes.AddRange(lRoots);
      }
      foreach (TLNode lNode in m_oNodes)
      {
        TLTree lTree = lNode as TLTree;
        if (lTree != null) lTree.Sort(pColumn, SortDirection);
      }
      RebuildLocations(true);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      g.FillRectangle(UIBackgroundBrush, ClientRectangle);
      if (FirstVisibleColumn() >= 0 && m_oColumns[0].TLView == this)
      {
        Region lClip = g.Clip;
        g.IntersectClip(new Rectangle(0, RowsTop, AdjustedWidth, Math.Max(0, Height - RowsTop)));
        foreach (TLNode lNode in m_oNodes) lNode.Paint(g);
        foreach (TLNode lNode in m_oNodes) lNode.PostPaint(g);
        g.Clip = lClip;

        if (ShowHeader)
        {
          for (int i = 0; i < m_oColumns.Count; i++)
          {
            if (m_oColumns[i].Visible) m_oColumns[i].DrawHeader(g, i == ActiveColumn, false, null);
          }
        }
      }
      base.OnPaint(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        UIBackgroundBrush.Dispose();
        SelectionBrush.Dispose();
        OutlineBrush.Dispose();
        m_oBoldFont?.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion
  }
}
