/*
 * Shows a layer folder, an OCOrder entry, as a text row in the layers tree list. Its text is read
 * live from the order's title. It is never locked and has no checkbox, so the text starts at
 * offset 0. It implements ITLSubItemLayer like TLSubItemLayer and draws the same three drop
 * indicators for the current DragTarget.
 */
using System;
using Mirilix.Utilities.GUI.TreeListView;
using System.Drawing;
using DradeZa.OptionalContent;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Layers
{
    public class TLSubItemLayerGroup : TLSubItemTextbox, ITLSubItemLayer
    {
        /// <summary>
        /// The folder entry whose title is shown.
        /// </summary>
        private OCOrder m_oOCOrder;
        /// <summary>
        /// Selects which drop indicator PostPaint draws; None draws nothing.
        /// </summary>
        private LayerDragTargetEnum m_eDragTarget;

        /// <summary>
        /// pOCOrder must not be null here, because its title is read for the base call.
        /// </summary>
        public TLSubItemLayerGroup(OCOrder pOCOrder) : base(pOCOrder.Title, false)
        {
            m_oOCOrder = pOCOrder;
            m_eDragTarget = LayerDragTargetEnum.None;
        }

        /// <summary>
        /// Folders report themselves as never locked.
        /// </summary>
        public Boolean Locked
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// No checkbox precedes the text, so the offset is zero.
        /// </summary>
        public Int32 TextOffset
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The title is read on each access, so the text passed to the base at construction is only
        /// the first value.
        /// </summary>
        public override String Text
        {
            get
            {
                if (m_oOCOrder == null)
                {
                    return string.Empty;
                }
                else
                {
                    return m_oOCOrder.Title;
                }
            }
        }

        
        /// <summary>
        /// drag target value
        /// </summary>
        public LayerDragTargetEnum DragTarget
        {
            get
            {
                return m_eDragTarget;
            }
            set
            {
                m_eDragTarget = value;
            }
        }

        public OCOrder OCOrder
        {
            get
            {
                return m_oOCOrder;
            }
        }

        /// <summary>
        /// Indicates drop targets for Drag and Drop of Layers.
        /// </summary>
        public override void PostPaint(Graphics g)
        {
            // Same geometry as the layer row: Child is indented at the row's bottom, Sibling goes
            // below the expanded children, or below the row when collapsed, and Phantom sits 2
            // pixels under the top.
            Rectangle pRecWithChildren = m_oParent.RectangleWithChildern;
            Rectangle pRectangle = Rectangle;

            Int32 iBottom = pRectangle.Y + pRectangle.Height;
            Int32 iBottomWChildren = m_oParent.Collapsed ? iBottom : pRecWithChildren.Y + pRecWithChildren.Height;
            switch (m_eDragTarget)
            {
                case LayerDragTargetEnum.Child:
                    Pen pen = new System.Drawing.Pen(BBTheme.Theme.PrimaryTextColor, 1);
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(pen, pRectangle.X + m_oTLView.StandardTextHeight, iBottom, pRectangle.X + pRectangle.Width, iBottom);
                    pen.Dispose();
                    DrawingUtil.DrawTriangle(g, BBTheme.Theme.PrimaryTextColor, TriangleDirectionEnu.Right, new Point(pRectangle.X + m_oTLView.StandardTextHeight, iBottom), 4);
                    break;
                case LayerDragTargetEnum.Sibling:
                    Pen pen1 = new System.Drawing.Pen(BBTheme.Theme.PrimaryTextColor, 1);
                    pen1.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(pen1, pRectangle.X, iBottomWChildren, pRectangle.X + pRectangle.Width, iBottomWChildren);
                    pen1.Dispose();
                    DrawingUtil.DrawTriangle(g, BBTheme.Theme.PrimaryTextColor, TriangleDirectionEnu.Right, new Point(pRectangle.X, iBottomWChildren), 4);
                    break;
                case LayerDragTargetEnum.Phantom:
                    Pen pen2 = new System.Drawing.Pen(BBTheme.Theme.PrimaryTextColor, 1);
                    pen2.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(pen2, pRectangle.X, pRectangle.Y + 2, pRectangle.X + pRectangle.Width, pRectangle.Y + 2);
                    pen2.Dispose();
                    DrawingUtil.DrawTriangle(g, BBTheme.Theme.PrimaryTextColor, TriangleDirectionEnu.Right, new Point(pRectangle.X, pRectangle.Y + 2), 4);
                    break;
                case LayerDragTargetEnum.None:
                    break;
                default:
                    break;
            }
        }

        public override String ToString()
        {
            return Text;
        }

        /// <summary>
        /// The constructor does not set read-only, so it is copied here. The parent is cleared so
        /// the clone can be attached to a new node.
        /// </summary>
        public override ATLSubItem Clone()
        {
            TLSubItemLayerGroup oClone = new TLSubItemLayerGroup(m_oOCOrder);
            oClone.m_oTLView = m_oTLView;
            oClone.m_oParent = null;
            oClone.m_oLocation = m_oLocation;
            oClone.m_iWidth = m_iWidth;
            oClone.m_bReadOnly = m_bReadOnly;
            oClone.m_oColumn = m_oColumn;
            return oClone;
        }

        /// <summary>
        /// The explicit interface members return the base subitem's location, rectangle and width.
        /// </summary>
        Point ITLSubItemLayer.Location
        {
            get 
            {
                return Location;
            }
        }

        Rectangle ITLSubItemLayer.Rectangle
        {
            get 
            {
                return Rectangle;
            }
        }

        Int32 ITLSubItemLayer.Width
        {
            get 
            {
                return Width;
            }
        }
    }
    
} 
