/*
 * Marks the first vertex of a figure and carries per-figure links. PrevFigure and NextFigure point
 * to the neighbouring figures' start nodes, forming a ring that Polyline.ClipX builds and walks.
 * IntersectFigure records whether the trace found any crossing in the figure, and Reset clears
 * only that flag.
 */
namespace DradeZa.Util.Clipping
{
    using System.Collections.Generic;

    using Mirilix.Core.Graphics;

	/// <summary>
	/// First vertex in a new figure
	/// </summary>
	public class VertexStart : Vertex
	{
        private LinkedListNode<Vertex> m_oPrevFigure;
        private LinkedListNode<Vertex> m_oNextFigure;
        private bool m_bIntersectFigure;

        internal VertexStart(BBPointF pPoint) : base(pPoint, VertexPathType.Start) { }
        /// <summary>
        /// Copies only the base fields, so a clone has null figure links and IntersectFigure false.
        /// </summary>
        private VertexStart(VertexStart pClone) : base(pClone) { }

        internal VertexStart(BBPointF pPoint, bool pIntersect, float pAlpha) : base(pPoint, pIntersect, pAlpha, VertexPathType.Start) { }

        public override Vertex Clone()
        {
            return new VertexStart(this);
        }

        public override void Reset()
        {
            m_bIntersectFigure = false;
            base.Reset();
        }

        public LinkedListNode<Vertex> NextFigure
        {
            get { return m_oNextFigure; }
            set { m_oNextFigure = value; }
        }

        public LinkedListNode<Vertex> PrevFigure
        {
            get { return m_oPrevFigure; }
            set { m_oPrevFigure = value; }
        }

        public bool IntersectFigure
        {
            get { return m_bIntersectFigure; }
            set { m_bIntersectFigure = value; }
        }
    }
}
