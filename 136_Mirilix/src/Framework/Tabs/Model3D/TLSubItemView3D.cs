using System.Windows.Forms;
using System.Drawing;
using DradeZa;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3D;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Tabs.Model3D
{
	/// <summary>
	/// Node used in the 3D tab that shows a view by its external name.
	/// </summary>
	public class TLSubItemView3D : TLSubItemTextbox
    {
        /// <summary>
		/// The 3D view
		/// </summary>
		private View3D m_oView3D;
        /// <summary>
        /// The drag target the view is taking.
        /// </summary>
        private ManageViewsDragTargetEnum m_eDragTarget;


        /// <summary>
        /// <para>The view this node refers to.</para>
        /// <branch>
        ///		<version num="15.5" date="12/1/2014">
        ///			<note type="experimental">Initial version.</note>
        ///		</version>
        ///	</branch>
        /// </summary>
        public View3D View3D { get { return m_oView3D; } private set { m_oView3D = value; } }
        /// <summary>
        /// <para>The mode of drag-drop this node is in.</para>
        /// <branch>
        ///		<version num="15.5" date="12/1/2014">
        ///			<note type="experimental">Initial version.</note>
        ///		</version>
        ///	</branch>
        /// </summary>
        public ManageViewsDragTargetEnum DragTarget { get { return m_eDragTarget; } set { m_eDragTarget = value; } }

		/// <summary>
		/// Creates a node for the given view.
		/// </summary>
		/// <param name="pView3D">View to make this node</param>
		/// <param name="pMultiline">Whether the text spans several lines</param>
		public TLSubItemView3D( View3D pView3D, bool pMultiline )
            : base( pView3D.ExternalName, pMultiline )
        {
            // The text is fixed to ExternalName when the node is created. A later rename of the
            // view does not update it.
            this.View3D = pView3D;
		}
        /// <summary>
        /// Used for the drawing of the drop line indicator.
        /// </summary>
        /// <param name="g"></param>
        public override void PostPaint( Graphics g )
        {
            Rectangle l_oRect = Rectangle;
            int y = l_oRect.Y + l_oRect.Height;
            // Draws the drop indicator over the already painted node. DragTarget values not
            // handled here draw nothing.
            switch ( DragTarget )
            {
                case ManageViewsDragTargetEnum.Phantom:
                    Pen l_oTopPen = new Pen( Color.Black, 1 );
                    l_oTopPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine( l_oTopPen, l_oRect.X, l_oRect.Y + 2, l_oRect.X + l_oRect.Width, l_oRect.Y + 2 );
                    // Pens are created on each paint and disposed right after drawing.
                    l_oTopPen.Dispose();
                    DrawingUtil.DrawTriangle( g, Color.Black,
                                              TriangleDirectionEnu.Right, new Point( l_oRect.X, l_oRect.Y + 2 ), 4 );
                    break;
                // Same marker on the node's bottom edge, the position after this node.
                case ManageViewsDragTargetEnum.Sibling:
                    Pen pen = new Pen( Color.Black, 1 );
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine( pen, l_oRect.X, y, l_oRect.X + l_oRect.Width, y );
                    pen.Dispose();
                    DrawingUtil.DrawTriangle( g, Color.Black, TriangleDirectionEnu.Right, new Point( l_oRect.X, y ), 4 );
                    break;
            }
        }
	}
}
