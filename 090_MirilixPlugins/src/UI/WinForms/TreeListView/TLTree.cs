using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Plugins.UI.Themes;

namespace Mirilix.Plugins.UI.WinForms.TreeListView
{
  /// <summary>
  ///   Level 1 nodes in Tree List view. This type of node can contain children 
  ///   of other types, and has the ability to expand and collapse its children.
  /// </summary>
  public class TLTree : TLNode
  {
    /// <summary>
    /// Defines the mouse move return states
    /// </summary>
    internal enum MouseMoveReturnEnu
    {
      None,
      OverCaption,
      OverTreeNodes
    }

    private Point m_oLocation;
    private int m_iHeight;

    private string m_sKey;

    /// <summary>
    /// Default Constructor. Initializes tree.
    /// </summary>
    public TLTree() :
      base(true, false)
    {
      // The default constructor uses a square collapse box.
      m_sKey = null;
      this.GroupTag = null;
      this.NestingNode = null;
    }

    /// <summary>
    /// Create a TL tree with a specified key and header style.
    /// </summary>
    /// <param name="pKey">Assignable key for the node.</param>
    /// <param name="pSquareCollapse">Whether the collapse box should be a 
    ///   square, or rounded style.</param>
    public TLTree(string pKey, bool pSquareCollapse = true) :
      base(pSquareCollapse, false)
    {
      m_sKey = pKey;
      this.GroupTag = null;
      this.NestingNode = null;
    }

    /// <summary>
    /// Key label for the tree. Null unless assigned.
    /// </summary>
    public string Key
    {
      get
      {
        return m_sKey;
      }
    }

    /// <summary>
    /// Get the location of the tree. Includes the scroll offset in the view.
    /// </summary>
    public Point Location
    {
      get
      {
        // The stored position comes from layout, and the current scroll offsets are added each
        // time it is read.
        return
          new Point(
            m_oLocation.X + m_oTLView.HScrollOffset,
            m_oLocation.Y + m_oTLView.VScrollOffset
          );
      }
    }

    /// <summary>
    /// Gets the font used for the text.
    /// </summary>
    public override Font Font
    {
      get
      {
        // The view's bold font is used for tree captions only when the view asks for it.
        if (m_oTLView.UseBoldInTLTree == true)
        {
          return m_oTLView.BoldFont;
        }
        return base.Font;
      }
    }

    /// <summary>
    /// Gets the rectangle that the tree held in the view.
    /// </summary>
    public override Rectangle Rectangle
    {
      get
      {
        int iHeight = base.Rectangle.Height;
        // The rectangle covers the caption plus the body. A 20-pixel caption with a 100-pixel body
        // gives a height of 120.
        iHeight += BodyHeight;

        return new Rectangle(Location, new Size(m_oSize.Width, iHeight));
      }
    }

    internal int Height
    {
      get
      {
        return m_iHeight;
      }
    }

    /// <summary>
    /// Get whether this node has any visible children.
    /// </summary>
    internal bool AnyVisibleChildren
    {
      get
      {
        // An empty tree still counts as visible when the view shows nodes with no children, unless
        // the tree itself is hidden.
        if ((this.TLView.ShowNodesWithNoChildren == true) &&
            (m_oChildren.Count == 0) &&
            (this.Hidden == false))
        {
          return true;
        }

        foreach (TLNode lNode in m_oChildren)
        {
          if (lNode.Hidden == false)
          {
            return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Process a mouse down event. This event is propagated recursively to 
    /// allow sub items to have priority. If the collapse box is clicked, the
    /// tree will be collapsed or exanded. Occurs when the left button of the 
    /// mouse is pressed while the cursor is over the this node.
    /// </summary>
    /// <param name="e">Mouse event arguments.</param>
    /// <returns>True if this event has been handled.</returns>
    internal override bool ProcessMouseDown(MouseEventArgs e)
    {
      // With tree selection enabled, the base node handles the click exactly as for any other
      // node.
      if (m_oTLView.AllowTreeSelection == true)
      {
        return base.ProcessMouseDown(e);
      }
      else
      {
        Rectangle lRec;
        if ((m_oTLView.AllowTreeRightClick == true) &&
            (e.Button == MouseButtons.Right))
        {
          Rectangle lCaptionRec = this.BaseRectangle;
          lRec = this.BaseRectangle;
          if (lRec.Contains(e.Location))
          {
            foreach (ATLSubItem lItem in m_oItems)
            {
              Rectangle lItemRec = lItem.Rectangle;
              // The item's hit area is cut to the caption height, so a right-click only reaches an
              // item inside the caption row.
              lItemRec.Height = lCaptionRec.Height;
              if (lItemRec.Contains(e.Location))
              {
                lItem.MouseDown(e);
                m_oTLView.DoSubItemMouseDown(lItem, e);
                return true;
              }
            }
          }
        }


        // Trees with nothing visible get no layout position, so they ignore clicks.
        if (this.AnyVisibleChildren == false)
        {
          return false;
        }

        lRec = this.Rectangle;

        if (lRec.Contains(e.Location) == false)
        {
          return false;
        }
        else
        {
          Rectangle lBaseRec = base.Rectangle;
          // Clicks above the bottom of the caption row toggle the collapse state, and clicks below
          // it go to the children. For example, with a caption at Y 40 and height 20, a click at Y
          // 59 toggles and a click at Y 60 goes to the children.
          if (e.Location.Y < lBaseRec.Y + lBaseRec.Height)
          {
            Collapsed = !Collapsed;
            return true;
          }
          else
          {
            //propagate event to sub items
            foreach (TLNode lNode in m_oChildren)
            {
              if (lNode.ProcessMouseDown(e) == true)
              {
                // Only the first child that handles the click gets it. The tree still reports the
                // click as handled, so sibling trees never see it.
                break;
              }
            }
            return true;
          }
        }
      }
    }

    /// <summary>
    /// Process mouse up event. An event stripped of functionality unless AllowTreeSelection 
    /// is true. Occurs when the left button of the mouse is released while the cursor is 
    /// over this node.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    /// <returns>Returns true when this event is handled.</returns>
    internal override bool ProcessMouseUp(MouseEventArgs e)
    {
      if (m_oTLView.AllowTreeSelection == true)
      {
        return base.ProcessMouseUp(e);
      }
      else
      {
        if (this.AnyVisibleChildren == false)
        {
          return false;
        }

        if (this.Rectangle.Contains(e.Location) == false)
        {
          return false;
        }
        else
        {
          // A mouse up on the caption is consumed without toggling, because the toggle already
          // happened on mouse down.
          if (e.Location.Y < this.Location.Y + this.BaseRectangle.Height)
          {
            return true;
          }
          else
          {
            //propagate event to sub items
            foreach (TLNode lNode in m_oChildren)
            {
              if (lNode.ProcessMouseUp(e) == true)
              {
                break;
              }
            }
            return true;
          }
        }
      }
    }

    /// <summary>
    /// Prcoess a mouse move event. Occurs when the cursor is moved over this
    /// node.
    /// </summary>
    /// <param name="pLocation">Location of mouse.</param>
    /// <returns>The Node the mouse is over, and where the mouse is over the
    ///   node.</returns>
    internal TLTree.MouseMoveReturnEnu ProcessMouseMove(Point pLocation)
    {
      Rectangle lRec = this.Rectangle;

      if (lRec.Contains(pLocation) == false)
      {
        return MouseMoveReturnEnu.None;
      }
      else
      {
        Rectangle lBaseRec = this.BaseRectangle;
        if (pLocation.Y < this.Location.Y + lBaseRec.Height)
        {
          return MouseMoveReturnEnu.OverCaption;
        }
        else
        {
          return MouseMoveReturnEnu.OverTreeNodes;
        }
      }
    }

    /// <summary>
    /// Sets the location of the tree and children.
    /// </summary>
    /// <param name="pY">Y location to set.</param>
    /// <param name="pIndex">Index of tree.</param>
    /// <param name="pWidth">Width of tree.</param>
    /// <returns>Returns the total height of this and its children.</returns>
    internal override int BuildLocations(int pY, int treeOffset, int pWidth, ref int pIndex, int pRootIndex)
    {
      //build children locations
      m_iHeight = base.BuildLocations(pY, treeOffset, pWidth, ref pIndex, pRootIndex); //height of children

      //account for no children
      if (this.AnyVisibleChildren == false)
      {
        // A zero height lets the next tree start at this same Y, so an empty tree takes up no
        // room.
        return 0;
      }

      // The location is stored only when something is visible. A tree with nothing to show keeps
      // its previous location and does not answer hit tests.
      m_oLocation = new Point(0, pY);
      return m_iHeight;  //header         
    }

    /// <summary>
    /// Find the node and selection rectangle from the point specified.
    /// </summary>
    /// <param name="pLocation">Point to search at.</param>
    /// <param name="pRectangle">Returns the selection rectangle of the node found.</param>
    /// <returns>Returns the node at the location. Null if no node is found.</returns>
    internal override TLNode FindNodeFromPoint(Point pLocation, out Rectangle pRectangle)
    {
      // The out value is set first, so a miss returns Rectangle.Empty together with null.
      pRectangle = Rectangle.Empty;

      if (this.Rectangle.Contains(pLocation))
      {
        return base.FindNodeFromPoint(pLocation, out pRectangle);
      }
      else
      {
        return null;
      }
    }

    internal override void PaintActiveBackground(Graphics g)
    {
      using (SolidBrush lBrush = new SolidBrush(BBTheme.Theme.OrangeColor))
      {
        // Only the caption row is highlighted, not the children below it.
        g.FillRectangle(lBrush, base.Rectangle);
      }
    }

    public override Color GetTextColor(bool pActive)
    {
      return BBTheme.Theme.PrimaryTextColor;
    }
    

    /// <summary>
    /// Paint the tree background, and it's children.
    /// </summary>
    /// <param name="g">Graphics component to be painted.</param>
    internal override void Paint(Graphics g)
    {
      if (this.AnyVisibleChildren == false)
      {
        return;
      }

      if (m_oTLView.DrawTreeSeparators == true)
      {
        int iOffset = (m_oTLView.ShowHeader == true) ?
          m_oTLView.HeaderHeight : 0;

        var rec = base.Rectangle;

        // No separator is drawn when the caption top is at or above the bottom of the header. With
        // a 24-pixel header, a caption at Y 24 gets no line and one at Y 25 does.
        if (rec.Y > iOffset)
        {
          // The separator is a 2-pixel strip along the top edge of the caption.
          rec.Height = 2;
          g.FillRectangle(m_oTLView.OutlineBrush, rec);
        }
      }

      //paint children blocks
      base.Paint(g);
    }

    /// <summary>
    /// Gets the maximum width of the items in the given column.
    /// </summary>
    /// <param name="pColumn">Column to check width for.</param>
    /// <returns>Width in pixels.</returns>
    internal override int GetPreferredWidth(int pColumn)
    {
      // An empty tree reports 0. Only the children are measured, not the tree's own caption.
      int iWidth = 0;

      foreach (TLNode lNode in m_oChildren)
      {
        int iTestWidth = lNode.GetPreferredWidth(pColumn);
        if (iTestWidth > iWidth)
        {
          iWidth = iTestWidth;
        }
      }

      return iWidth;
    }

    /// <summary>
    /// Sorts the tree.
    /// </summary>
    /// <param name="pColumn">Column of nodes to sort by.</param>
    /// <param name="pForward">True if ascending.</param>
    internal void Sort(int pColumn, bool pForward)
    {
      if (this.AnyVisibleChildren == false)
      {
        return;
      }

      // The sort works on a copy, and the child list is replaced only after sorting finishes.
      // List.Sort is not stable, so children with equal keys may change order.
      List<TLNode> lSort = new List<TLNode>(m_oChildren);
      lSort.Sort(delegate(TLNode x, TLNode y)
      {
        // A child without a subitem for this column sorts first.
        ATLSubItem xItem = x.GetSubItem(pColumn);
        ATLSubItem yItem = y.GetSubItem(pColumn);
        if (xItem == null || yItem == null)
          return (xItem == null ? 0 : 1) - (yItem == null ? 0 : 1);
        return xItem.CompareTo(yItem);
      }
      );

      if (pForward == false)
      {
        // Descending order is the ascending result reversed, so children with equal keys are
        // reversed as well.
        lSort.Reverse();
      }
      m_oChildren = lSort;
    }

    /// <summary>
    /// Override ToString() to return the string of contained in subitem 0, if possible.
    /// </summary>
    /// <returns>String of the first subitem.</returns>
    public override string ToString()
    {
      // Falls back to the base text when there is no first subitem.
      ATLSubItem item = this.GetSubItem(0);
      if (item != null)
      {
        return item.ToString();
      }
      return base.ToString();
    }
  }
}
