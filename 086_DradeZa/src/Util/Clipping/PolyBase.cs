/*
 * Holds one or more figures in a single LinkedList<Vertex>. Each figure is opened by a Start
 * vertex and, when closed, ended by a Close vertex. The list is built from point lists,
 * rectangles, another PolyBase or a flattened PDFPath, and every addition goes through AddLast,
 * which also keeps a padded minimum X and Y. Derived classes supply node navigation, which
 * InsertSort and GetFigureStart rely on. Intersect, InsertSort and the Checked/Remaining queries
 * serve to splice intersection vertices into the list, and Intersect nudges endpoints whenever a
 * crossing lands within tolerance of one, recording that in Perturbed. The list can be written out
 * as a PDFPath, a content stream, point lists or a text form that FromString parses back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Types.Core.Enums;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics;
using PathPointType = System.Drawing.Drawing2D.PathPointType;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.Util.Clipping
{
    public abstract class PolyBase
    {
        /// <summary>
        /// Tolerance for the Compare helpers: values within 2e-5 count as equal. COMPARE_DIFF2 is
        /// twice that and is used only for the near-zero test of Compare0or1_wider.
        /// </summary>
        private const float COMPARE_DIFF = 2e-05f;
        private const float COMPARE_DIFF2 = 4e-05f;

        /// <summary>
        /// Vertices of all figures in drawing order. InsertSort adds vertices to it, and
        /// CleanseIntersections removes the intersection ones.
        /// </summary>
        internal LinkedList<Vertex> m_oVertexList;
        /// <summary>
        /// Running minimum X and Y of added vertices, less 10. They start at float.MaxValue and
        /// only AddLast updates them.
        /// </summary>
        protected float m_fMinX;
        protected float m_fMinY;
        /// <summary>
        /// Set by Perturb once any endpoint has been nudged; read through Perturbed.
        /// </summary>
        protected bool m_bPerturbed;

        protected static BBMatrix BASE_MATRIX = BBMatrix.Identity;

        /// <summary>
        /// InsertSort and GetFigureStart call GetNextNode with its default pAllowLooping of true,
        /// so how their walks behave at the list's end depends on the derived class.
        /// </summary>
        internal abstract LinkedListNode<Vertex> GetNextNode(LinkedListNode<Vertex> pNode, bool pAllowLooping = true);
        internal abstract LinkedListNode<Vertex> GetPrevNode(LinkedListNode<Vertex> pNode);
        internal abstract LinkedListNode<Vertex> GetNextNodeNonIntersecting(LinkedListNode<Vertex> pNode, bool pAllowLooping = true);
        internal abstract LinkedListNode<Vertex> GetNextNodePath(LinkedListNode<Vertex> pNode);
        internal abstract LinkedListNode<Vertex> GetPrevNodePath(LinkedListNode<Vertex> pNode);

        #region Constructors
        /// <summary>
        /// Each constructor starts from an empty list with the minimum bounds at float.MaxValue, so
        /// the first vertex AddLast receives sets them.
        /// </summary>
        public PolyBase(List<BBPointF> pPath, bool pClosePath)
        {
            m_bPerturbed = false;

            m_oVertexList = new LinkedList<Vertex>();
            m_fMinX = float.MaxValue;
            m_fMinY = float.MaxValue;
            AddPath(pPath, pClosePath);
        }

        public PolyBase(BBRectangleF pRect)
        {
            m_bPerturbed = false;

            m_oVertexList = new LinkedList<Vertex>();
            m_fMinX = float.MaxValue;
            m_fMinY = float.MaxValue;
            AddRect(pRect);
        }

        protected PolyBase(PolyBase pPolyBase)
        {
            m_bPerturbed = false;

            m_oVertexList = new LinkedList<Vertex>();
            m_fMinX = float.MaxValue;
            m_fMinY = float.MaxValue;
            AddPoly(pPolyBase);
        }

        protected PolyBase(PDFPath pPath, BBMatrix pGPMatrix, CurveToleranceQuality pQuality)
        {
            m_bPerturbed = false;

            m_oVertexList = new LinkedList<Vertex>();
            m_fMinX = float.MaxValue;
            m_fMinY = float.MaxValue;
            AddPath(pPath, pGPMatrix, pQuality);
        }
        #endregion

        
        /// <summary>
        /// This function does:
        /// (1) go through the polygon points and delete any VertexPathType.Intersect points
        /// </summary>
        protected void CleanseIntersections()
        {
            // The next node is read before Remove, because a removed node is detached and its Next
            // would no longer lead on through the list.
            for (LinkedListNode<Vertex> pCurNode = m_oVertexList.First; pCurNode != null; )
            {
                LinkedListNode<Vertex> pNextNode = pCurNode.Next;
                if (pCurNode.Value.Intersect)
                    m_oVertexList.Remove(pCurNode);
                pCurNode = pNextNode;
            }
        }
        

        /// <summary>
        /// Appends a vertex to the list and updates the minimum bounds.
        /// </summary>
        /// <param name="pVertex"></param>
        private void AddLast(Vertex pVertex)
        {
            // Example: a first vertex (25, 3) sets m_fMinX to 15 and m_fMinY to -7; later vertices
            // can only lower them.
            if (m_fMinX > pVertex.X - 10)
                m_fMinX = pVertex.X - 10;
            if (m_fMinY > pVertex.Y - 10)
                m_fMinY = pVertex.Y - 10;

            m_oVertexList.AddLast(pVertex);
        }

        private void AddPath(PDFPath pPath, BBMatrix pMatrix, CurveToleranceQuality pQuality)
        {
            if (pPath == null || pPath.CommandCount == 0)
                return;

            // Flatten replaces curves with lines under the given matrix and quality, so only
            // Start, Line and closing-Line point types are accepted below.
            pPath.Flatten(pMatrix, pQuality);
            BBPointF[] oBBPoint = pPath.PathPoints;
            byte[] oTypes = pPath.PathTypes;

            // startPoint tracks the first point of the current figure, so a closing point equal to
            // it can be dropped and a restarted figure can begin there again.
            var startPoint = oBBPoint[0];
            Vertex lastVertex = null;
            int ictr = 0;
            foreach (var point in oBBPoint)
            {
                switch (oTypes[ictr++])
                {
                    // A point carrying only the CloseSubpath flag adds no vertex.
                    case (byte)PathPointType.CloseSubpath:
                        break;
                    case (byte)PathPointType.Start:
                        //  Close the previous figure before starting a new one
                        if (lastVertex != null && lastVertex.PathType == VertexPathType.Line && this is Polygon)
                        {
                            // Only a Polygon closes a figure implicitly; other derived types leave
                            // a figure that ended on a Line open.
                            lastVertex.PathType = VertexPathType.Close;
                        }
                        lastVertex = null;
                        startPoint = point;
                        AddLast(new VertexStart(startPoint));
                        break;
                    case (byte)PathPointType.Line:
                        // The inserted Start reuses startPoint, the first point of the figure just
                        // closed.
                        if (lastVertex != null && lastVertex.PathType == VertexPathType.Close)
                        {
                            //  The gp starts a new path here, but we need a continuous polygon
                            //  so add another start path to the start vertex
                            var startVertex = new VertexStart(startPoint);
                            lastVertex = startVertex;
                            AddLast(startVertex);
                        }
                        lastVertex = new Vertex(point, VertexPathType.Line);
                        AddLast(lastVertex);
                        break;
                    case (byte)(PathPointType.CloseSubpath | PathPointType.Line):
                        // Example: in a figure starting at (0,0), a closing point of (0,0) marks
                        // the previous vertex Close rather than adding a duplicate, while a
                        // closing point of (5,0) is added as its own Close vertex.
                        if (startPoint != point)
                        {
                            AddLast(lastVertex = new Vertex(point, VertexPathType.Close));
                        }
                        else
                        {
                            //  This is described as closing the figure more than a line segment
                            //  but if closed and the last point is the same as the first we
                            //  don't really want the duplicate point.
                            if (lastVertex != null)
                            {
                                lastVertex.PathType = VertexPathType.Close;
                            }
                        }
                        break;
                    case (byte)PathPointType.Bezier:
                    case (byte)(PathPointType.CloseSubpath | PathPointType.Bezier):
                    default:
                        // Bezier points are not expected after Flatten, and this case and any
                        // other unlisted type throw.
                        throw new System.Exception("Invalid GraphicsPath for Polygon Parsing");
                }
            }

            // The last figure gets the same implicit close as at each Start. After this,
            // consecutive Start vertices collapse to the later one, so S(a) S(b) L becomes S(b) L;
            // removing the previous node leaves pCurrent.Next intact. Start vertices left at the
            // end of the list, which have no edges after them, are then dropped.
            if (lastVertex != null && lastVertex.PathType == VertexPathType.Line && this is Polygon)
            {
                lastVertex.PathType = VertexPathType.Close;
            }

            /*GraphicsPath.Flatten sometimes adds repeated points*/
            for (LinkedListNode<Vertex> pCurrent = m_oVertexList.First; pCurrent != null; pCurrent = pCurrent.Next)
                /*If we add a repeated point, remove the old point*/
                if (pCurrent.Value.PathType == VertexPathType.Start &&
                    pCurrent.Previous != null &&
                    pCurrent.Previous.Value.PathType == VertexPathType.Start)
                    m_oVertexList.Remove(pCurrent.Previous);

            /*This may happen if there were zero length points at the end*/
            while (m_oVertexList.Last != null && m_oVertexList.Last.Value.PathType == VertexPathType.Start)
                m_oVertexList.RemoveLast();

            //  Curently non zero windings vs odd-even is handled by Polygon.NonZeroToOddEven()
            //  At the Polygon level we have access to the original PDFPath PDFFillMode so we do
            //  the conversion from nonzero at that point.
            if (pPath.PDFFillMode == PDFGraphicsTypes.PDFFillMode.Winding)
            {
                // Winding-filled paths pass through the hook, which does nothing in this class.
                NonZeroToOddEven();
            }
        }

        /// <summary>
        /// Hook for derived classes; in the base class a Winding path stays exactly as built.
        /// </summary>
        protected virtual void NonZeroToOddEven()
        {

        }

        /// <summary>
        /// Example: points a, b, c give Start a, Line b, then c as Close or Line according to
        /// pClosePath. A single point yields a Start and a second vertex at the same point.
        /// </summary>
        public void AddPath(List<BBPointF> pPath, bool pClosePath)
        {
            if (pPath != null && pPath.Count > 0)
            {
                var pFirst = pPath[0];
                AddLast(new VertexStart(pFirst));

                for (int i = 1; i < (pPath.Count - 1); ++i)
                {
                    var pPointF = pPath[i];
                    AddLast(new Vertex(pPointF, VertexPathType.Line));
                }
                var pLast = pPath[pPath.Count - 1];
                AddLast(new Vertex(pLast, pClosePath ? VertexPathType.Close : VertexPathType.Line));
            }
        }

        /// <summary>
        /// This should be orientation independent.
        /// </summary>
        /// <param name="pRect"></param>
        public void AddRect(BBRectangleF pRect)
        {
            // Corners are normalised with Min/Max, so either Y direction or a negative width gives
            // the same figure. The figure starts at (left, larger Y), runs right, down, back left,
            // and then closes.
            float fCurrentTop = Math.Max(pRect.Top, pRect.Bottom);
            float fCurrentBottom = Math.Min(pRect.Top, pRect.Bottom);
            float fCurrentLeft = Math.Min(pRect.Left, pRect.Right);
            float fCurrentRight = Math.Max(pRect.Left, pRect.Right);

            AddLast(new VertexStart(new BBPointF(fCurrentLeft, fCurrentTop)));
            AddLast(new Vertex(new BBPointF(fCurrentRight, fCurrentTop), VertexPathType.Line));
            AddLast(new Vertex(new BBPointF(fCurrentRight, fCurrentBottom), VertexPathType.Line));
            AddLast(new Vertex(new BBPointF(fCurrentLeft, fCurrentBottom), VertexPathType.Close));
        }

        public void AddPoly(PolyBase pPolyBase)
        {
            // A null source adds nothing; every cloned vertex passes through AddLast, so the
            // minimum bounds take it into account.
            if (pPolyBase != null)
                foreach (var v in pPolyBase.m_oVertexList)
                    AddLast(v.Clone());
        }

        public virtual PDFPath ToPDFPath()
        {
            int iCount = m_oVertexList.Count;
            float fLastX = Single.MinValue, fLastY = Single.MinValue;

            BBPointF pPointF;
            PDFPathBuilder pPathBuilder = new PDFPathBuilder();
            for (LinkedListNode<Vertex> pCurrent = m_oVertexList.First; pCurrent != null; pCurrent = pCurrent.Next)
            {
                // A point identical to the previously emitted one gets its Y nudged by PerturbY.
                // The comparison uses the nudged value, so (5,200) twice becomes (5,200) then
                // (5,200.01).
                pPointF = pCurrent.Value.ToPointF();

                if (pPointF.X == fLastX && pPointF.Y == fLastY)
                    pPointF.Y += PerturbY(pPointF.Y);

                fLastX = pPointF.X;
                fLastY = pPointF.Y;

                // Start opens a subpath, Close draws its line and then closes the figure, and
                // every other type becomes a plain LineTo.
                switch (pCurrent.Value.PathType)
                {
                    case VertexPathType.Start:
                        pPathBuilder.MoveTo(pPointF.X, pPointF.Y);
                        break;
                    case VertexPathType.Line:
                    default:
                        pPathBuilder.LineTo(pPointF.X, pPointF.Y);
                        break;
                    case VertexPathType.Close:
                        pPathBuilder.LineTo(pPointF.X, pPointF.Y);
                        pPathBuilder.CloseFigure();
                        break;
                }
            }
            return pPathBuilder.CreateFillAlternate();
        }

        /// <summary>
        /// This function returns the points of the first figure of the polygon
        /// </summary>
        public virtual List<BBPointF> ToPointsFirstFigure()
        {
            // Applies the same duplicate nudge as ToPDFPath and stops after the first Close
            // vertex; with no Close vertex, every vertex of every figure is returned.
            int iCount = m_oVertexList.Count;
            float fLastX = Single.MinValue, fLastY = Single.MinValue;
            var pPathBuilder = new PDFPathBuilder();
            List<BBPointF> PointFList = new List<BBPointF>();
            LinkedListNode<Vertex> pCurrent = m_oVertexList.First;

            while (pCurrent != null)
            {
                BBPointF pPointF = pCurrent.Value.ToPointF();
                if (pPointF.X == fLastX && pPointF.Y == fLastY)
                    pPointF.Y += PerturbY(pPointF.Y);

                fLastX = pPointF.X;
                fLastY = pPointF.Y;

                switch (pCurrent.Value.PathType)
                {
                    case VertexPathType.Start:
                        PointFList.Add(pPointF);
                        break;
                    case VertexPathType.Line:
                    default:
                        PointFList.Add(pPointF);
                        break;
                    case VertexPathType.Close:
                        {
                            PointFList.Add(pPointF);
                            return PointFList;
                        }
                }


                pCurrent = pCurrent.Next;
            }

            return PointFList;
        }
        /// <summary>
        /// The nudge grows tenfold per magnitude band of |Y|: 50 gives 0.001, 500 gives 0.01, 5000
        /// gives 0.1, 50000 gives 1, and above 100000 it gives 10. The result is always positive,
        /// and the bounds are exclusive, so exactly 1000 gives 0.01.
        /// </summary>
        private float PerturbY(float pBaseY)
        {
            pBaseY = Math.Abs(pBaseY);


            if (pBaseY > 100000.0f) //then shift the first digit of the result
                return 10.0f;
            if (pBaseY > 10000.0f) //then shift the first digit of the result
                return 1.0f;
            if (pBaseY > 1000.0f) //then shift the first digit of the result
                return 0.1f;
            if (pBaseY > 100.0f)
                return 0.01f;

            return (0.001f);
        }

        /// <summary>
        /// Every vertex in list order, with no figure breaks and no duplicate nudging.
        /// </summary>
        public virtual List<BBPointF> ToPointFs()
        {
            var pPoints = new List<BBPointF>(m_oVertexList.Count);

            for (LinkedListNode<Vertex> p = m_oVertexList.First; p != null; p = p.Next)
                pPoints.Add(p.Value.ToPointF());

            return pPoints;
        }

        /// <summary>
        /// Uses the same mapping of vertex types as ToPDFPath, but writes straight to the content
        /// builder and does not nudge repeated points.
        /// </summary>
        public void ToPCB(PDFContentBuilder pPCB)
        {
            for (LinkedListNode<Vertex> pCurrent = m_oVertexList.First; pCurrent != null; pCurrent = pCurrent.Next)
            {
                BBPointF pPointF = pCurrent.Value.ToPointF();

                switch (pCurrent.Value.PathType)
                {
                    case VertexPathType.Start:
                        pPCB.MoveTo(pPointF);
                        break;
                    case VertexPathType.Line:
                    default:
                        pPCB.LineTo(pPointF);
                        break;
                    case VertexPathType.Close:
                        pPCB.LineTo(pPointF);
                        pPCB.ClosePath();
                        break;
                }
            }
        }

        #region Helper Functions
        /// <summary>
        /// Tolerance tests against COMPARE_DIFF: Compare tests two values, Compare0 and Compare1
        /// test nearness to 0 or 1 (0.99999 counts as 1), and Compare0or1 tests either.
        /// Compare0or1_wider allows twice the tolerance on the zero side only.
        /// </summary>
        protected bool Compare(double v1, double v2)
        {
            return ((Math.Abs(v1 - v2)) < COMPARE_DIFF);
        }

        protected bool Compare0(double v1)
        {
            return ((v1 >= 0.0 ? v1 : -v1) < COMPARE_DIFF);
        }

        protected bool Compare1(double v1)
        {
            return ((v1 >= 1.0 ? v1 - 1.0 : 1.0 - v1) < COMPARE_DIFF);
        }

        protected bool Compare0or1(double v1)
        {
            bool a = (v1 >= 0.0 ? v1 : -v1) < COMPARE_DIFF;
            bool b = ((v1 >= 1.0 ? v1 - 1.0 : 1.0 - v1) < COMPARE_DIFF);

            return a || b;
        }

        protected bool Compare0or1_wider(double v1)
        {
            bool a = (v1 >= 0.0 ? v1 : -v1) < COMPARE_DIFF2;
            bool b = ((v1 >= 1.0 ? v1 - 1.0 : 1.0 - v1) < COMPARE_DIFF);

            return a || b;
        }


        /// <summary>
        /// Parametric test of segment p1-p2 against q1-q2. pAlphaP and pAlphaQ are the fractions
        /// along each segment where the lines meet, and a hit is reported only when it lies
        /// strictly inside both.
        /// </summary>
        protected bool Intersect(Vertex p1, Vertex p2, Vertex q1, Vertex q2, out BBPointF pIntersect,
                                 out double pAlphaP, out double pAlphaQ, int pPower, ref bool pPerturbed)
        {
            pIntersect = BBPointF.Empty;
            pAlphaP = 0.0;
            pAlphaQ = 0.0;

            double dp1x = p1.X, dp1y = p1.Y;
            double dp2x = p2.X, dp2y = p2.Y;
            double dq1x = q1.X, dq1y = q1.Y;
            double dq2x = q2.X, dq2y = q2.Y;

            // Rejects early when the bounding boxes do not overlap; boxes that only touch still go
            // on to the exact test.
            if (Math.Min(dp1x, dp2x) > Math.Max(dq1x, dq2x) || Math.Max(dp1x, dp2x) < Math.Min(dq1x, dq2x) ||
                Math.Min(dp1y, dp2y) > Math.Max(dq1y, dq2y) || Math.Max(dp1y, dp2y) < Math.Min(dq1y, dq2y))
            {
                return false;
            }

            // Cross product of the two directions. Near zero means parallel or collinear segments,
            // which are reported as no intersection.
            double fDenom = ((dq2y - dq1y) * (dp2x - dp1x)) - ((dq2x - dq1x) * (dp2y - dp1y));
            if (!Compare0(fDenom))
            {
                // Example: for P (0,0)-(10,0) and Q (5,-5)-(5,5), fDenom is 100, both alphas are
                // 0.5, and the point is (5,0).
                pAlphaP = (((dq2x - dq1x) * (dp1y - dq1y)) - ((dq2y - dq1y) * (dp1x - dq1x))) / fDenom;
                pAlphaQ = (((dp2x - dp1x) * (dp1y - dq1y)) - ((dp2y - dp1y) * (dp1x - dq1x))) / fDenom;

                // A crossing within tolerance of an endpoint is not accepted. The endpoint
                // concerned is nudged, the caller's flag is set, and the test reruns with pPower
                // one higher.
                if (Compare0or1(pAlphaP) || Compare0or1(pAlphaQ))
                {
                    Perturb(p1, p2, q1, q2, pAlphaP, pAlphaQ, pPower);
                    pPerturbed = true;
                    return Intersect(p1, p2, q1, q2, out pIntersect, out pAlphaP, out pAlphaQ, pPower + 1, ref pPerturbed);
                }
                else if (pAlphaP > 0 && pAlphaP < 1 && pAlphaQ > 0 && pAlphaQ < 1)
                {
                    float ptX = (float)(dp1x + (pAlphaP * (dp2x - dp1x)));
                    float ptY = (float)(dp1y + (pAlphaP * (dp2y - dp1y)));
                    pIntersect = new BBPointF(ptX, ptY);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Inserts pNv among the nodes after pS, walking on while their Alpha is below pNv's and
        /// stopping at the next non-intersecting node. With intersections of alpha 0.2 and 0.7
        /// after pS, a new 0.5 lands between them.
        /// </summary>
        protected LinkedListNode<Vertex> InsertSort(Vertex pNv, LinkedListNode<Vertex> pS)
        {
            LinkedListNode<Vertex> pIs = pS;
            LinkedListNode<Vertex> pStart = GetNextNodeNonIntersecting(pS);

            while (pIs != pStart && pIs.Value.Alpha < pNv.Alpha)
                pIs = GetNextNode(pIs);

            // When the walk stops on the list head, the segment ends at the head, so the new
            // vertex is appended after the last node rather than placed before the first.
            if (pIs.List.First == pIs)
                return pIs.List.AddLast(pNv);

            return pIs.List.AddBefore(pIs, pNv);
        }

        /// <summary>
        /// Moves only one endpoint, the first match among p1 (alphaP near 0), p2 (alphaP near 1),
        /// q1 and q2. Vertex.Perturb receives that endpoint's segment partner and pPower.
        /// </summary>
        private void Perturb(Vertex p1, Vertex p2, Vertex q1, Vertex q2, double pAlphaP, double pAlphaQ, int pPower)
        {
            m_bPerturbed = true;

            if (Compare0(pAlphaP))
                p1.Perturb(p2, pPower);
            else if (Compare1(pAlphaP))
                p2.Perturb(p1, pPower);
            else if (Compare0(pAlphaQ))
                q1.Perturb(q2, pPower);
            else if (Compare1(pAlphaQ))
                q2.Perturb(q1, pPower);
        }
        #endregion

        #region Public Properties
        public bool Perturbed
        {
            get { return m_bPerturbed; }
        }
        #endregion

        #region Helper Functions
        protected int GetFigureCount()
        {
            // Each Start vertex opens one figure, so counting them counts figures; null entries
            // are skipped.
            int iRet = 0;
            foreach (Vertex v in m_oVertexList)
                if
                (v == null ? false :
                 v.PathType == VertexPathType.Start)
                    iRet++;

            return iRet;
        }

        protected LinkedListNode<Vertex> GetFigureStart(LinkedListNode<Vertex> pNode)
        {
            if (pNode == null)
                return null;

            // A Start node is returned as itself; otherwise the walk moves forward, so the result
            // is the Start of a following figure, not of the one containing pNode.
            if (pNode.Value.PathType == VertexPathType.Start)
                return pNode;

            var pCurNode = GetNextNode(pNode);
            while (pCurNode != null && pCurNode.Value.PathType != VertexPathType.Start)
                pCurNode = GetNextNode(pCurNode);

            return pCurNode;
        }

        protected List<BBPointF> GetFigure(LinkedListNode<Vertex> pNode, out bool pPathClosed)
        {
            pPathClosed = false;

            // Only a Start node yields a figure; any other node returns null. Collection stops at
            // the next Start or at the list end, and pPathClosed is true when the last collected
            // vertex is Close.
            if (pNode.Value.PathType == VertexPathType.Start)
            {
                var pPath = new List<BBPointF>
                {
                    pNode.Value.ToPointF()
                };

                var pCurNode = pNode.Next;
                while (pCurNode != null && pCurNode.Value.PathType != VertexPathType.Start)
                {
                    pPath.Add(pCurNode.Value.ToPointF());
                    pPathClosed = pCurNode.Value.PathType == VertexPathType.Close;

                    pCurNode = pCurNode.Next;
                }

                return pPath;
            }

            return null;
        }

        protected bool UncheckedRemaining
        {
            get
            {
                for (var pCurNode = m_oVertexList.First; pCurNode != null; pCurNode = pCurNode.Next)
                    if (pCurNode.Value.Remaining)
                    {
                        return true;
                    }

                return false;
            }
        }

        /// <summary>
        /// Returns the first intersection vertex in list order that is not yet Checked, or null
        /// when there is none.
        /// </summary>
        protected LinkedListNode<Vertex> FirstUnchecked
        {
            get
            {
                for (var pCurNode = m_oVertexList.First; pCurNode != null; pCurNode = pCurNode.Next)
                    if (pCurNode.Value.Intersect && !pCurNode.Value.Checked)
                    {
                        return pCurNode;
                    }

                return null;
            }
        }

        public void Transform(BBMatrix pMatrix)
        {
            // Applies x' = e0·x + e2·y + e4 and y' = e1·x + e3·y + e5 in place. Both lines need
            // the old x and y, hence the copies. m_fMinX and m_fMinY are left as they were.
            float[] e = pMatrix.Elements;
            foreach (var v in m_oVertexList)
            {
                var oldx = v.X;
                var oldy = v.Y;
                v.X = e[0] * oldx + e[2] * oldy + e[4];
                v.Y = e[1] * oldx + e[3] * oldy + e[5];
            }
        }

        public BBRectangleF GetBounds()
        {
            float pLeft = Single.MaxValue, pTop = Single.MaxValue, pMaxX = Single.MinValue, pMaxY = Single.MinValue;

            foreach (Vertex v in m_oVertexList)
            {
                pLeft = pLeft < v.X ? pLeft : v.X;
                pTop = pTop < v.Y ? pTop : v.Y;
                pMaxX = pMaxX > v.X ? pMaxX : v.X;
                pMaxY = pMaxY > v.Y ? pMaxY : v.Y;
            }

            // Left and top are the smallest X and Y; width and height are the spans to the
            // largest.
            return new BBRectangleF(pLeft, pTop, Math.Abs(pMaxX - pLeft), Math.Abs(pMaxY - pTop));
        }

        public BBRectangleF GetBounds(BBMatrix pTranform)
        {
            // The points are mapped through pTranform before the same min/max scan, so the bounds
            // are those of the transformed shape.
            BBPointF[] PointFArray = ToPointFs().ToArray();
            pTranform.TransformPoints(PointFArray);

            float pLeft = Single.MaxValue, pTop = Single.MaxValue, pMaxX = Single.MinValue, pMaxY = Single.MinValue;

            foreach (BBPointF v in PointFArray)
            {
                pLeft = pLeft < v.X ? pLeft : v.X;
                pTop = pTop < v.Y ? pTop : v.Y;
                pMaxX = pMaxX > v.X ? pMaxX : v.X;
                pMaxY = pMaxY > v.Y ? pMaxY : v.Y;
            }

            return new BBRectangleF(pLeft, pTop, Math.Abs(pMaxX - pLeft), Math.Abs(pMaxY - pTop));
        }

        public bool IsEmpty()
        {
            return (m_oVertexList == null || m_oVertexList.Count == 0);
        }

        public override string ToString()
        {
            StringBuilder pStr = new StringBuilder();
            LinkedListNode<Vertex> pStart = m_oVertexList.First;
            // Output form: '{', then each figure on its own line as '(x,y ...' ending with ')' at
            // a Close vertex, then '}'; BezierSpline points carry a 'b ' prefix. Nothing is
            // written unless the first vertex is a Start, and vertices of other types add no text.
            if (pStart != null && pStart.Value.PathType == VertexPathType.Start)
            {
                pStr.Append('{');
                LinkedListNode<Vertex> pCurrent = pStart;
                do
                {
                    switch (pCurrent.Value.PathType)
                    {
                        case VertexPathType.BezierSpline:
                            pStr.Append("b ");
                            pStr.Append(pCurrent.Value.X);
                            pStr.Append(',');
                            pStr.Append(pCurrent.Value.Y);
                            pStr.Append("   ");
                            break;
                        case VertexPathType.Start:
                            pStr.Append("\r\n   (");
                            pStr.Append(pCurrent.Value.X);
                            pStr.Append(',');
                            pStr.Append(pCurrent.Value.Y);
                            pStr.Append("   ");
                            break;
                        case VertexPathType.Close:
                            pStr.Append(pCurrent.Value.X);
                            pStr.Append(',');
                            pStr.Append(pCurrent.Value.Y);
                            pStr.Append(")\r\n");
                            break;
                        case VertexPathType.Line:
                            pStr.Append(pCurrent.Value.X);
                            pStr.Append(',');
                            pStr.Append(pCurrent.Value.Y);
                            pStr.Append(' ');
                            pStr.Append("   ");
                            break;
                    }

                    pCurrent = pCurrent.Next;
                }
                while (pCurrent != null && (pCurrent != pStart));
                pStr.Append('}');
            }

            return pStr.ToString();
        }

        public static Polygon FromString(string pStr)
        {
            // A '*' anywhere in the text marks the result for NonZeroToOddEven. Only the text
            // between the first '{' and the first '}' is parsed.
            int NonZeroIndex = pStr.IndexOf('*');
            int startPos = pStr.IndexOf('{');
            int endPos = pStr.IndexOf('}');

            if (startPos == -1 || endPos == -1)
            {
                return null;
            }

            pStr = pStr.Substring(startPos + 1, (endPos - 1 - startPos));

            // Each '(' opens a figure. Its tokens, split on spaces, commas, line breaks and ')',
            // alternate X then Y, and 'b' markers are skipped. Any token that fails float.TryParse
            // makes the whole result null, and a trailing X with no Y is dropped.
            string[] aList = pStr.Split(new char[] { '(' }, StringSplitOptions.RemoveEmptyEntries);
            List<BBPointF> path = new List<BBPointF>();
            Polygon Poly = null;

            foreach (string s in aList)
            {
                path.Clear();
                string str = s.Trim();
                string[] pts = str.Split(new char[] { ' ', ',', '\r', '\n', ')' }, StringSplitOptions.RemoveEmptyEntries);

                if (pts.Length != 0)
                {
                    float x = 0;
                    float y = 0;
                    bool parseX = true;
                    // Closure comes from the chunk ending in ')', as ToString writes it at a Close
                    // vertex. It applies only to later figures, since the first figure goes
                    // through the Polygon constructor.
                    bool pathClosed = str.EndsWith(")");
                    foreach (string p in pts)
                    {
                        if (p == "b")
                            continue;

                        if (parseX)
                        {
                            if (!float.TryParse(p, out x))
                                return null;
                        }
                        else if (float.TryParse(p, out y))
                        {
                            path.Add(new BBPointF(x, y));
                        }
                        else
                        {
                            return null;
                        }

                        parseX = !parseX;
                    }

                    if (path.Count > 0)
                    {
                        if (Poly == null)
                        {
                            Poly = new Polygon(path);
                        }
                        else
                        {
                            Poly.AddPath(path, pathClosed);
                        }
                    }
                }
            }

            if (Poly != null && NonZeroIndex > -1)
            {
                //  Might be bad to assume Polygon.NonZeroToOddEven
                //  but at this level, PolyBase.NonZeroToOddEven
                //  does nothing, yet we need to preserve behaviour
                //  that if given a * in the string we get a non-zero
                //  polygon.   The cut functions expect that we are returning
                //  a Polygon here.
                Poly.NonZeroToOddEven();
            }

            return Poly;
        }

        /// <summary>
        /// When pCleaseIntersections is true, intersection vertices are removed first, and then
        /// every vertex left is reset.
        /// </summary>
        public void Reset(bool pCleaseIntersections)
        {
            if (pCleaseIntersections)
                CleanseIntersections();

            foreach (Vertex v in m_oVertexList)
                v.Reset();
        }
        #endregion
    }
}
