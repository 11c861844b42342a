/*
 * Stores a polygon as one linked list of vertices, in which each figure opens with a Start vertex
 * and may end with a Close vertex, and supplies the shared machinery for the clipping subclasses.
 * Figures come in through the constructors and Add methods (flattened PDF paths, point lists,
 * rectangles or copies of another polygon). They go out through ToPDFPath, ToPCB, point lists or a
 * text form that FromString can read back. Intersect, Perturb and InsertSort compute edge
 * crossings and place intersection vertices by alpha, with list traversal left to the abstract
 * GetNext/GetPrev methods. Reset and CleanseIntersections clear that per-operation state.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DradeZa.Util.Clipping
{
    /// <summary>
    /// Base class for polygons used to compute unions, intersections and exclusive-OR's of polygons in 2D space.
    /// </summary>
    public abstract class PolyBase
    {
        /// <summary>
        /// Every constructor sets the same three fields before adding geometry; m_fMinXInfi starts
        /// at float.MaxValue so that the first point added always lowers it.
        /// </summary>
        public PolyBase(List<BBPointF> pPath, bool pClosePath)
        {
            m_bPerturbed = false;
            m_oVertexList = new LinkedList<Vertex>();
            m_fMinXInfi = float.MaxValue;
            AddPath(pPath, pClosePath);
        }
        /// <summary>
        /// Builds a single closed four-vertex figure from the rectangle through AddRect.
        /// </summary>
        public PolyBase(BBRectangleF pRect)
        {
            m_bPerturbed = false;
            m_oVertexList = new LinkedList<Vertex>();
            m_fMinXInfi = float.MaxValue;
            AddRect(pRect);
        }
        /// <summary>
        /// Copies the other polygon's vertices through AddPoly, so this polygon starts unperturbed
        /// even if the source was perturbed.
        /// </summary>
        protected PolyBase(PolyBase pPolyBase)
        {
            m_bPerturbed = false;
            m_oVertexList = new LinkedList<Vertex>();
            m_fMinXInfi = float.MaxValue;
            AddPoly(pPolyBase);
        }
        /// <summary>
        /// Flattens the PDF path with the given matrix and curve quality through the PDFPath
        /// overload of AddPath.
        /// </summary>
        protected PolyBase(PDFPath pPath, BBMatrix pGPMatrix, CurveToleranceQuality pQuality)
        {
            m_bPerturbed = false;
            m_oVertexList = new LinkedList<Vertex>();
            m_fMinXInfi = float.MaxValue;
            AddPath(pPath, pGPMatrix, pQuality);
        }

        /// <summary>
        /// Removes every vertex flagged Intersect; the next node is read before Remove because a
        /// removed LinkedListNode no longer links to its neighbours.
        /// </summary>
        protected void CleanseIntersections()
        {
            for (LinkedListNode<Vertex> node = m_oVertexList.First; node != null; )
            {
                LinkedListNode<Vertex> next = node.Next;
                if (node.Value.Intersect)
                    m_oVertexList.Remove(node);
                node = next;
            }
        }
        /// <summary>
        /// Flattens the path and turns each point into a vertex, driven by the parallel PathTypes
        /// array, so points and types must have equal length. A null or command-free path adds
        /// nothing.
        /// </summary>
        public void AddPath(PDFPath pPath, BBMatrix pMatrix, CurveToleranceQuality pQuality)
        {
            if (pPath == null || pPath.CommandCount == 0)
                return;

            // Winding-filled polygons are handled in a special way: a separate polygon is built from the path
            // with alternate fill mode, passed through NonZeroToOddEven, and added to the vertex list in this PolyBase.
            if (pPath.PDFFillMode == PDFGraphicsTypes.PDFFillMode.Winding && this is Polygon)
            {
                // Switch the path to alternate fill mode so that it doesn't try to use
                // NonZeroToOddEven twice
                pPath.PDFFillMode = PDFGraphicsTypes.PDFFillMode.Alternate;
                Polygon tempPolygon = new Polygon(pPath, pMatrix, pQuality);
                tempPolygon.NonZeroToOddEven();
                AddPoly(tempPolygon);
                return;
            }

            // Flatten is called with the caller's path, so its points are read only after this
            // call replaces curves with line segments under the matrix.
            pPath.Flatten(pMatrix, pQuality);

            byte[] pathTypes = pPath.PathTypes;
            BBPointF[] points = pPath.PathPoints;
            // Indexing points[0] relies on the flattened path having at least one point, which the
            // CommandCount check above is meant to ensure.
            BBPointF figureStart = points[0];
            Vertex lastVertex = null;
            int idx = 0;

            foreach (BBPointF pt in points)
            {
                // cover OverFlow exception
                if (m_fMinXInfi > pt.X) m_fMinXInfi = pt.X - 10;

                switch (pathTypes[idx++])
                {
                    case 128:   // Break Line
                        break;

                    case 1:   // Line
                        lastVertex = new Vertex(pt, VertexPathType.Line);
                        m_oVertexList.AddLast(lastVertex);
                        break;

                    case 0:   // Move
                        // A new move ends the previous figure; for a Polygon, a figure whose last
                        // vertex is still a Line is marked Close, so Polygon figures always end
                        // closed.
                        if (lastVertex != null && lastVertex.PathType == VertexPathType.Line &&
                            this as Polygon != null)
                        {
                            lastVertex.PathType = VertexPathType.Close;
                        }
                        lastVertex = null;
                        figureStart = pt;
                        m_oVertexList.AddLast(new VertexStart(figureStart));
                        break;

                    case 129:   // end current subpath
                        // A close point that equals the figure start is not added, which avoids a
                        // zero-length closing edge; the last vertex added so far is marked Close
                        // instead.
                        if (pt != figureStart)
                        {
                            lastVertex = new Vertex(pt, VertexPathType.Close);
                            m_oVertexList.AddLast(lastVertex);
                        }
                        if (lastVertex != null)
                            lastVertex.PathType = VertexPathType.Close;
                        break; 

                    case 3:
                    case 131:
                    default:
                        throw new Exception("Invalid GraphicsPath for Polygon Parsing");
                }
            }
            // The final figure gets the same closing treatment as figures ended by a move, because
            // no later move follows it.
            if (lastVertex != null && lastVertex.PathType == VertexPathType.Line && this as Polygon != null)
            {
                lastVertex.PathType = VertexPathType.Close;
            }

            // Drops the earlier of two adjacent Start vertices, which removes figures that got a
            // Start but no edges; the current node stays in the list, so the loop can go on from
            // it.
            for (LinkedListNode<Vertex> node = m_oVertexList.First; node != null; node = node.Next)
            {
                if (node.Value.PathType == VertexPathType.Start && node.Previous != null && node.Previous.Value.PathType == VertexPathType.Start)
                {
                    m_oVertexList.Remove(node.Previous);
                }
            }

            // Start vertices left at the end of the list open figures with no edges and are
            // removed.
            while (m_oVertexList.Last != null && m_oVertexList.Last.Value.PathType == VertexPathType.Start)
            {
                m_oVertexList.RemoveLast();
            }
        }
        /// <summary>
        /// Appends one figure: the first point becomes Start, the inner points Line, and the last
        /// point Close or Line by pClosePath. A single-point list yields a Start and a second
        /// vertex at the same point, and a null or empty list adds nothing.
        /// </summary>
        public void AddPath(List<BBPointF> pPath, bool pClosePath)
        {
            if (pPath != null && pPath.Count > 0)
            {
                BBPointF pt = pPath[0];

                // cover OverFlow exception
                if (m_fMinXInfi > pt.X) m_fMinXInfi = pt.X - 10;

                m_oVertexList.AddLast(new VertexStart(pt));
                for (int i = 1; i < pPath.Count - 1; i++)  // but not the first
                {
                    pt = pPath[i];
                    // cover OverFlow exception
                    if (m_fMinXInfi > pt.X) m_fMinXInfi = pt.X - 10;

                    m_oVertexList.AddLast(new Vertex(pt, VertexPathType.Line));
                }
                pt = pPath[pPath.Count - 1];
                // cover OverFlow exception
                if (m_fMinXInfi > pt.X) m_fMinXInfi = pt.X - 10;

                m_oVertexList.AddLast(new Vertex(pt, pClosePath ? VertexPathType.Close : VertexPathType.Line));
            }
        }
        /// <summary>
        /// Orders the corners so that the figure always runs left-top, right-top, right-bottom,
        /// left-bottom, with top as the larger Y, whatever the sign of the rectangle's size.
        /// </summary>
        public void AddRect(BBRectangleF pRect)
        {
            var top = Math.Max(pRect.Top, pRect.Bottom);
            var bottom = Math.Min(pRect.Top, pRect.Bottom);
            var left = Math.Min(pRect.Left, pRect.Right);
            var right = Math.Max(pRect.Left, pRect.Right);

            // cover OverFlow exception
            if (m_fMinXInfi > left) m_fMinXInfi = left - 10;

            m_oVertexList.AddLast(new VertexStart(new BBPointF(left, top)));
            m_oVertexList.AddLast(new Vertex(new BBPointF(right, top), VertexPathType.Line));
            m_oVertexList.AddLast(new Vertex(new BBPointF(right, bottom), VertexPathType.Line));
            m_oVertexList.AddLast(new Vertex(new BBPointF(left, bottom), VertexPathType.Close));
        }
        /// <summary>
        /// Appends what Clone returns for each source vertex, so the source list itself is left
        /// unchanged; a null argument adds nothing.
        /// </summary>
        public void AddPoly(PolyBase pPolyBase)
        {
            if (pPolyBase != null)
            {
                foreach (Vertex v in pPolyBase.m_oVertexList)
                {
                    // cover OverFlow exception
                    if (m_fMinXInfi > v.X) m_fMinXInfi = v.X - 10;

                    m_oVertexList.AddLast(v.Clone());
                }
            }
        }

        internal void NonZeroToOddEven()
        {
        }

        /// <summary>
        /// Returns a PDFPath from the PolyBase. The path will be filled with Alternate fill mode.
        /// </summary>
        public virtual PDFPath ToPDFPath()
        {
            float lastX = float.MinValue;
            float lastY = float.MinValue;

            BBPointF pt;
            var pb = new PDFPathBuilder();
            for (LinkedListNode<Vertex> node = m_oVertexList.First; node != null; node = node.Next)
            {
                pt = node.Value.ToPointF();
                if (pt.X == lastX && pt.Y == lastY)
                {
                    pt.Y += PerturbY(pt.Y);
                }

                lastX = pt.X;
                lastY = pt.Y;

                switch (node.Value.PathType)
                {
                    case VertexPathType.Start:
                        pb.MoveTo(pt.X, pt.Y);
                        break;
                    case VertexPathType.Close:
                        pb.LineTo(pt.X, pt.Y);
                        pb.CloseFigure();
                        break;
                    default:
                        pb.LineTo(pt.X, pt.Y);
                        break;
                }
            }

            return pb.CreateFillAlternate();
        }

        /// <summary>
        /// Returns the vertices for first closed figure
        /// </summary>
        public virtual List<BBPointF> ToPointsFirstFigure()
        {
            float lastX = float.MinValue;
            float lastY = float.MinValue;

            BBPointF pt;
            LinkedListNode<Vertex> node = m_oVertexList.First;
            var returnList = new List<BBPointF>();
            for (; node != null; node = node.Next)
            {
                pt = node.Value.ToPointF();
                if (pt.X == lastX && pt.Y == lastY)
                {
                    pt.Y += PerturbY(pt.Y);
                }

                lastX = pt.X;
                lastY = pt.Y;

                switch (node.Value.PathType)
                {
                    case VertexPathType.Start:
                        returnList.Add(pt);
                        break;
                    case VertexPathType.Close:
                        returnList.Add(pt);
                        return returnList;
                    default:
                        returnList.Add(pt);
                        break;
                }
            }
            return returnList;
        }

        /// <summary>
        /// Picks a Y offset that grows with the size of Y, so that it still changes the float
        /// value; for example, Y = 250 gives 0.01 and Y = -20000 gives 1.0.
        /// </summary>
        private float PerturbY (float pBaseY)
        {
            pBaseY = Math.Abs(pBaseY);
            if (pBaseY > 100000) return 10.0f;
            if (pBaseY > 10000) return 1.0f;
            if (pBaseY > 1000)   return 0.1f;
            if (pBaseY > 100)    return 0.01f;
            return 0.001f;
        }

        /// <summary>
        /// returns a list of points for the polybase
        /// </summary>
        public virtual List<BBPointF> ToPointFs()
        {
            var pts = new List<BBPointF>(m_oVertexList.Count);
            for (LinkedListNode<Vertex> node = m_oVertexList.First; node != null; node = node.Next)
                pts.Add(node.Value.ToPointF());
            return pts;
        }

        /// <summary>
        /// Writes the figures straight to the content builder with the same Start/Close/Line
        /// mapping as ToPDFPath, but leaves duplicate consecutive points as they are.
        /// </summary>
        public void ToPCB (PDFContentBuilder pPCB)
        {
            for (LinkedListNode<Vertex> node = m_oVertexList.First; node != null; node = node.Next)
            {
                BBPointF pt = node.Value.ToPointF();
                switch (node.Value.PathType)
                {
                    case VertexPathType.Start:
                        pPCB.MoveTo(pt);
                        break;
                    case VertexPathType.Close:
                        pPCB.LineTo(pt);
                        pPCB.ClosePath();
                        break;
                    default:
                        pPCB.LineTo(pt);
                        break;
                }
            }
        }
        /// <summary>
        /// Treats two values as equal when they differ by less than 0.00002; for example, 1.00001
        /// and 1.0 compare equal.
        /// </summary>
        protected bool Compare(double v1, double v2)
        {
            return Math.Abs(v1 - v2) < COMPARE_DIFF;
        }

        private const float COMPARE_DIFF = .00002f;
        /// <summary>
        /// True when v1 is within COMPARE_DIFF of zero.
        /// </summary>
        protected bool Compare0(double v1)
        {
            return (v1 < 0 ? -v1 : v1) < COMPARE_DIFF;
        }
        /// <summary>
        /// True when v1 is within COMPARE_DIFF of one.
        /// </summary>
        protected bool Compare1(double v1)
        {
            return (v1 < 1 ? 1 - v1 : v1 - 1) < COMPARE_DIFF;
        }

        /// <summary>
        /// A wider tolerance used only for the near-zero test in Compare0or1_wider.
        /// </summary>
        private const float COMPARE_DIFF2 = .00004f;
        protected bool Compare0or1(double v1)
        {
            return (v1 < 0 ? -v1 : v1) < COMPARE_DIFF || (v1 < 1 ? 1 - v1 : v1 - 1) < COMPARE_DIFF;
        }
        /// <summary>
        /// Like Compare0or1 but accepts values up to 0.00004 from zero while keeping 0.00002 as the
        /// tolerance around one.
        /// </summary>
        protected bool Compare0or1_wider(double v1)
        {
            return (v1 < 0 ? -v1 : v1) < COMPARE_DIFF2 || (v1 < 1 ? 1 - v1 : v1 - 1) < COMPARE_DIFF;
        }

        /// <summary>
        /// Finds a proper crossing of segments p1-p2 and q1-q2, giving the point and each segment's
        /// parameter (0 at the first end, 1 at the second). A crossing within tolerance of any
        /// endpoint moves one vertex through Perturb and retries with pPower + 1, setting
        /// pPerturbed; parallel or collinear segments, and touching or missing ones, return false.
        /// </summary>
        protected bool Intersect(Vertex p1, Vertex p2, Vertex q1, Vertex q2, 
                                            out BBPointF pIntersect, out double pAlphaP, out double pAlphaQ, 
                                            int pPower, ref bool pPerturbed)
        {
            pIntersect = BBPointF.Empty;
            pAlphaP = 0;
            pAlphaQ = 0;
            double p1X = p1.X;
            double p1Y = p1.Y;
            double p2X = p2.X;
            double p2Y = p2.Y;
            double q1X = q1.X;
            double q1Y = q1.Y;
            double q2X = q2.X;
            double q2Y = q2.Y;

            // Rejects pairs whose bounding boxes do not overlap, before any division is done.
            if (Math.Min(p1X, p2X) > Math.Max(q1X, q2X) ||
                Math.Max(p1X, p2X) < Math.Min(q1X, q2X) ||
                Math.Min(p1Y, p2Y) > Math.Max(q1Y, q2Y) ||
                Math.Max(p1Y, p2Y) < Math.Min(q1Y, q2Y))
            {
                return false;
            }

            // Cross product of the two direction vectors; near zero means the segments are
            // parallel or collinear, which leads to false. For example, p (0,0)-(2,0) and q
            // (1,-1)-(1,1) give denom 4, both alphas 0.5 and the point (1,0).
            double denom = (q2Y - q1Y) * (p2X - p1X) - (q2X - q1X) * (p2Y - p1Y);
            if (!Compare0(denom))
            {
                pAlphaP = ((q2X - q1X) * (p1Y - q1Y) - (q2Y - q1Y) * (p1X - q1X)) / denom;
                pAlphaQ = ((p2X - p1X) * (p1Y - q1Y) - (p2Y - p1Y) * (p1X - q1X)) / denom;

                // An intersection at or near a vertex is ambiguous for the clipping walk, so one
                // endpoint is moved and the test is run again on the changed vertices.
                if (Compare0or1(pAlphaP) || Compare0or1(pAlphaQ))
                {
                    Perturb(p1, p2, q1, q2, pAlphaP, pAlphaQ, pPower);
                    pPerturbed = true;
                    return Intersect(p1, p2, q1, q2, out pIntersect, out pAlphaP, out pAlphaQ, pPower + 1, ref pPerturbed);
                }

                // Only strictly interior parameters count, so after the perturbation check,
                // touching at an endpoint is not reported.
                if (pAlphaP > 0 && pAlphaP < 1 && pAlphaQ > 0 && pAlphaQ < 1)
                {
                    float x = (float)(p1X + pAlphaP * (p2X - p1X));
                    float y = (float)(p1Y + pAlphaP * (p2Y - p1Y));
                    pIntersect = new BBPointF(x, y);
                    return true;
                }
            }
            return false;
        }

        #region Insert Sort function
        /// <summary>
        /// Walks from pS with GetNextNode while the nodes' alpha is below the new vertex's alpha,
        /// stopping no later than GetNextNodeNonIntersecting(pS). The new vertex goes before the
        /// stopping node, so intersections on one edge stay sorted by alpha.
        /// </summary>
        protected LinkedListNode<Vertex> InsertSort(Vertex pNv, LinkedListNode<Vertex> pS)
        {
            LinkedListNode<Vertex> next = pS;
            LinkedListNode<Vertex> end = GetNextNodeNonIntersecting(pS);
            double alpha = pNv.Alpha;

            while (next != end && next.Value.Alpha < alpha)
            {
                next = GetNextNode(next);
            }

            // don't insert before the list's head; append at the end instead
            if (next.List.First == next)
            {
                return next.List.AddLast(pNv);
            }
            return next.List.AddBefore(next, pNv);
        }
        #endregion
        /// <summary>
        /// Traversal is left to subclasses, which decide how the walk moves past figure ends and
        /// intersection vertices; the base class reaches neighbours only through these methods in
        /// InsertSort and GetFigureStart.
        /// </summary>
        internal abstract LinkedListNode<Vertex> GetNextNode(LinkedListNode<Vertex> pNode);
        internal abstract LinkedListNode<Vertex> GetPrevNode(LinkedListNode<Vertex> pNode);
        internal abstract LinkedListNode<Vertex> GetNextNodeNonIntersecting(LinkedListNode<Vertex> pNode);
        internal abstract LinkedListNode<Vertex> GetNextNodePath(LinkedListNode<Vertex> pNode);
        internal abstract LinkedListNode<Vertex> GetPrevNodePath(LinkedListNode<Vertex> pNode);

        /// <summary>
        /// Perturb the appropriate vertex of an edge that has identical points to another edge.
        /// </summary>
        /// <param name="p1">First vertex on one edge.</param>
        /// <param name="p2">Second vertex on one edge.</param>
        /// <param name="q1">First vertex on the second edge.</param>
        /// <param name="q2">Second vertex on the second edge.</param>
        /// <param name="pPower">Power with which to raise the epsilon value (for series of consecutive perturbations).</param>
        private void Perturb(Vertex p1, Vertex p2, Vertex q1, Vertex q2, double pAlphaP, double pAlphaQ, int pPower)
        {
            m_bPerturbed = true;
            if (Compare0(pAlphaP))
            {
                p1.Perturb(p2, pPower);
                return;
            }
            if (Compare1(pAlphaP))
            {
                p2.Perturb(p1, pPower);
                return;
            }
            if (Compare0(pAlphaQ))
            {
                q1.Perturb(q2, pPower);
                return;
            }
            if (Compare1(pAlphaQ))
            {
                q2.Perturb(q1, pPower);
                return;
            }
        }

        /// <summary>
        /// True once any call to Perturb has moved a vertex of this polygon; the constructors start
        /// it false.
        /// </summary>
        public bool Perturbed { get { return m_bPerturbed; } }

        // Sets
        internal LinkedList<Vertex> m_oVertexList;
        /// <summary>
        /// Lower X bound kept 10 units below the leftmost point added, updated by each Add method
        /// but not by Transform or Perturb.
        /// </summary>
        protected float m_fMinXInfi;
        /// <summary>
        /// Set by Perturb; exposed through Perturbed.
        /// </summary>
        protected bool m_bPerturbed;

        #region Procs

        /// <summary>
        /// Returns the node itself when it is a Start; otherwise walks forward with GetNextNode to
        /// the first Start reached, or null if the walk reaches null.
        /// </summary>
        protected LinkedListNode<Vertex> GetFigureStart(LinkedListNode<Vertex> pNode)
        {
            if (pNode == null)
                return null;
            if (pNode.Value.PathType == VertexPathType.Start)
                return pNode;
            LinkedListNode<Vertex> next = GetNextNode(pNode);
            while (next != null && next.Value.PathType != VertexPathType.Start)
            {
                next = GetNextNode(next);
            }
            return next;
        }
        /// <summary>
        /// Collects the points from a Start node up to the next Start or the list end, using plain
        /// Next rather than the subclass traversal. pPathClosed reflects the figure's last vertex;
        /// a node that is not a Start returns null.
        /// </summary>
        protected List<BBPointF> GetFigure(LinkedListNode<Vertex> pNode, out bool pPathClosed)
        {
            pPathClosed = false;
            if (pNode.Value.PathType == VertexPathType.Start)
            {
                var ret = new List<BBPointF>();
                ret.Add(pNode.Value.ToPointF());
                LinkedListNode<Vertex> next = pNode.Next;
                while (next != null && next.Value.PathType != VertexPathType.Start)
                {
                    ret.Add(next.Value.ToPointF());
                    pPathClosed = next.Value.PathType == VertexPathType.Close;
                    next = next.Next;
                }
                return ret;
            }
            return null;
        }
        /// <summary>
        /// True if any vertex still has Remaining set, found by a linear scan.
        /// </summary>
        protected bool UncheckedRemaining
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                for (LinkedListNode<Vertex> node = m_oVertexList.First; node != null; node = node.Next)
                {
                    if (node.Value.Remaining)
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// First intersection vertex in list order that is not yet Checked, or null when none is
        /// left.
        /// </summary>
        protected LinkedListNode<Vertex> FirstUnchecked
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                for (LinkedListNode<Vertex> node = m_oVertexList.First; node != null; node = node.Next)
                {
                    if (node.Value.Intersect && !node.Value.Checked)
                        return node;
                }
                return null;
            }
        }
        /// <summary>
        /// Applies the affine matrix in place to every vertex, with Elements read as the two linear
        /// columns followed by the translation; for example, {2,0,0,2,5,0} maps (1,1) to (7,2).
        /// </summary>
        public void Transform(BBMatrix pMatrix)
        {
            float[] ele = pMatrix.Elements;
            foreach (var v in m_oVertexList)
            {
                var x = v.X;
                var y = v.Y; 
                v.X = ele[0] * x + ele[2] * y + ele[4];
                v.Y = ele[1] * x + ele[3] * y + ele[5];
            }
        }
        /// <summary>
        /// Axis-aligned bounds of all vertices in their current coordinates, built from running
        /// minimum and maximum values.
        /// </summary>
        public BBRectangleF GetBounds()
        {
            float xMin = float.MaxValue;
            float yMin = float.MaxValue;
            float xMax = float.MinValue;
            float yMax = float.MinValue;
            foreach (Vertex v in m_oVertexList)
            {
                xMin = xMin < v.X ? xMin : v.X;
                yMin = yMin < v.Y ? yMin : v.Y;
                xMax = xMax > v.X ? xMax : v.X;
                yMax = yMax > v.Y ? yMax : v.Y;
            }
            return new BBRectangleF(xMin, yMin, Math.Abs(xMax - xMin), Math.Abs(yMax - yMin));
        }
        /// <summary>
        /// Transforms the array built by ToPointFs rather than the vertices, so the polygon itself
        /// keeps its coordinates.
        /// </summary>
        public BBRectangleF GetBounds(BBMatrix pTranform)
        {
            BBPointF[] points = ToPointFs().ToArray();
            pTranform.TransformPoints(points);

            float xMin = float.MaxValue;
            float yMin = float.MaxValue;
            float xMax = float.MinValue;
            float yMax = float.MinValue;
            foreach (var pt in points)
            {
                xMin = xMin < pt.X ? xMin : pt.X;
                yMin = yMin < pt.Y ? yMin : pt.Y;
                xMax = xMax > pt.X ? xMax : pt.X;
                yMax = yMax > pt.Y ? yMax : pt.Y;
            }
            return new BBRectangleF(xMin, yMin, Math.Abs(xMax - xMin), Math.Abs(yMax - yMin));
        }
        /// <summary>
        /// A polygon with no vertices, or no list, counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return m_oVertexList == null || m_oVertexList.Count == 0;
        }

        /// <summary>
        /// Writes the text form that FromString parses: braces around the whole polygon, "(" before
        /// each Start, ")" after each Close, and "b" before spline points. Nothing is written
        /// unless the first vertex is a Start.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            LinkedListNode<Vertex> head = m_oVertexList.First;
            if (head != null && head.Value.PathType == VertexPathType.Start)
            {
                sb.Append('{');
                LinkedListNode<Vertex> node = head;
                do
                {
                    switch (node.Value.PathType)
                    {
                        case VertexPathType.BezierSpline:
                            sb.Append("b ");
                            sb.Append(node.Value.X);
                            sb.Append(',');
                            sb.Append(node.Value.Y);
                            sb.Append("   ");
                            break;
                        case VertexPathType.Start:
                            sb.Append("\r\n   (");
                            sb.Append(node.Value.X);
                            sb.Append(',');
                            sb.Append(node.Value.Y);
                            sb.Append("   ");
                            break;
                        case VertexPathType.Close:
                            sb.Append(node.Value.X);
                            sb.Append(',');
                            sb.Append(node.Value.Y);
                            sb.Append(")\r\n");
                            break;
                        case VertexPathType.Line:
                            sb.Append(node.Value.X);
                            sb.Append(',');
                            sb.Append(node.Value.Y);
                            sb.Append(' ');
                            sb.Append("   ");
                            break;
                    }
                    node = node.Next;
                } while (node != null && node != head);
                sb.Append('}');
            }
            return sb.ToString();
        }
        /// <summary>
        /// Parses the ToString format: text between the first braces is split into figures at "(",
        /// and numeric tokens pair up as X,Y. The first figure builds the Polygon and later ones
        /// are added with a close flag from a trailing ")". Missing braces or an unparsable number
        /// return null, and an odd last token is dropped.
        /// </summary>
        public static Polygon FromString(string pStr)
        {
            int star = pStr.IndexOf('*');

            int start = pStr.IndexOf('{');
            int end = pStr.IndexOf('}');
            if (start == -1 || end == -1)
                return null;
            pStr = pStr.Substring(start + 1, end - 1 - start);
            string[] dd = pStr.Split(new char[] { '(' }, StringSplitOptions.RemoveEmptyEntries);
            var pPath = new List<BBPointF>();
            Polygon ret = null;
            foreach (string d in dd)
            {
                pPath.Clear();
                string str = d.Trim();
                string[] ddd = str.Split(new char[] { ' ', ',', '\r', '\n', ')' }, StringSplitOptions.RemoveEmptyEntries);
                if (ddd.Length == 0)
                    continue;

                float x = 0;
                float y = 0;
                bool isX = true;
                bool pClosePath = str.EndsWith(")");
                foreach (string dddd in ddd)
                {
                    if (dddd == "b")
                        continue;
                    if (isX)
                    {
                        if (!float.TryParse(dddd, out x))
                            return null;
                    }
                    else
                    {
                        if (!float.TryParse(dddd, out y))
                            return null;
                        pPath.Add(new BBPointF(x, y));
                    }
                    isX = !isX;
                }

                if (pPath.Count > 0)
                {
                    if (ret == null)
                    {
                        ret = new Polygon(pPath);
                    }
                    else
                    {
                        ret.AddPath(pPath, pClosePath);
                    }
                }
            }
            // A "*" anywhere in the input selects the NonZeroToOddEven step on the parsed polygon.
            if (ret != null && star > -1)
                ret.NonZeroToOddEven();
            return ret;
        }

        /// <summary>
        /// Prepares the polygon for another operation: intersection vertices are removed first if
        /// asked, then every remaining vertex is reset.
        /// </summary>
        public void Reset(bool pCleaseIntersections)
        {
            if (pCleaseIntersections)
                CleanseIntersections();

            foreach (Vertex v in m_oVertexList)
            {
                v.Reset();
            }
        }
        #endregion

        /// <summary>
        /// Shared identity matrix for subclasses.
        /// </summary>
        protected static BBMatrix BASE_MATRIX = BBMatrix.Identity;
    }
}
