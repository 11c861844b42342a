/*
 * A tree-list text sub-item for a layer-group row. Its text is read live from its OCOrder's title,
 * it is never locked, and it has no text offset. After the row is painted, it draws a dotted line
 * with a triangle according to DragTarget: a child insertion, a sibling insertion or a phantom
 * marker; None draws nothing. Clone copies the view, location, width, read-only flag and column,
 * but not the parent.
 */
using Mirilix.Utilities.GUI.TreeListView;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;
using DradeZa.OptionalContent;
namespace Mirilix.Framework.Tabs.Layers
{
    public class TLSubItemLayerGroup : TLSubItemTextbox, ITLSubItemLayer
    {
        OCOrder ocOrder;
        LayerDragTargetEnum dragTarget;

        public TLSubItemLayerGroup(OCOrder pOCOrder) : base(pOCOrder.Title, false)
        {
            ocOrder = pOCOrder;
            dragTarget = LayerDragTargetEnum.None;
        }

        #region ITLSubItemLayer

        public bool Locked { get { return false; } }
        public int TextOffset { get { return 0; } }

        #endregion

        #region Public Props

        public override string Text
        {
            // The title is read on each call, so a renamed order shows its new title without
            // rebuilding the item.
            get { return ocOrder == null ? string.Empty : ocOrder.Title; }
        }

        public LayerDragTargetEnum DragTarget 
        { 
            get { return dragTarget; }
            set { dragTarget = value; }
        }

        public OCOrder OCOrder { get { return ocOrder; } }

        #endregion

        #region Overrides

        /// <summary>
        /// myY is the bottom of this row. yEnd is the bottom of the parent's whole block including
        /// children when expanded, and this row's bottom when collapsed. Example: a row at Y=40
        /// with height 20 gives myY=60, and an expanded parent block at Y=40 with height 100 gives
        /// yEnd=140.
        /// </summary>
        public override void PostPaint(Graphics g)
        {
            Rectangle rect = Parent.RectangleWithChildern;
            Rectangle myRect = this.Rectangle;
            int myY = myRect.Y + myRect.Height;
            int yEnd = Parent.Collapsed ? myY : rect.Y + rect.Height;
            switch (dragTarget)
            {
                // The child marker starts one StandardTextHeight in from the left, at the row's
                // bottom, to show nesting.
                case LayerDragTargetEnum.Child: // draw child insertion
                    Pen childPen = new Pen(Color.Black, 1);
                    childPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(childPen, myRect.X + m_oTLView.StandardTextHeight, myY, myRect.X + myRect.Width, myY);
                    childPen.Dispose();
                    DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Right, new Point(myRect.X + m_oTLView.StandardTextHeight, myY), 4);
                    break;
                // The sibling marker sits below the whole expanded subtree, so the insertion point
                // comes after the group's children.
                case LayerDragTargetEnum.Sibling: // draw sibling insertion
                    Pen siblingPen = new Pen(Color.Black, 1);
                    siblingPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(siblingPen, myRect.X, yEnd, myRect.X + myRect.Width, yEnd);
                    siblingPen.Dispose();
                    DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Right, new Point(myRect.X, yEnd), 4);
                    break;
                // The phantom marker is drawn 2 pixels below the top of the row.
                case LayerDragTargetEnum.Phantom:
                    Pen phantomPen = new Pen(Color.Black, 1);
                    phantomPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(phantomPen, myRect.X, myRect.Y + 2, myRect.X + myRect.Width, myRect.Y + 2);
                    phantomPen.Dispose();
                    DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Right, new Point(myRect.X, myRect.Y + 2), 4);
                    break;
            }
        }

        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// The parent is left null, so the copy is not tied to this item's parent node.
        /// </summary>
        public override ATLSubItem Clone()
        {
            return new TLSubItemLayerGroup(this.ocOrder)
            {
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_bReadOnly = m_bReadOnly,
                m_oColumn = m_oColumn
            };
        }

        #endregion

        #region ATLSubItem to ITLSubItemLayer

        /// <summary>
        /// The explicit interface members return the base item's location, rectangle and width
        /// unchanged.
        /// </summary>
        Point ITLSubItemLayer.Location
        {
            get { return this.Location; }
        }

        Rectangle ITLSubItemLayer.Rectangle
        {
            get { return base.Rectangle; }
        }

        int ITLSubItemLayer.Width
        {
            get { return base.Width; }
        }
        #endregion
    }
}
