/*
 * Stores points in a recursive four-way split of a UV box. Each node starts as a leaf with a point
 * set; once a leaf holds more than NodeCount points and is still wider than Epsilon, it splits at
 * its center into four children and pushes its points down, so only leaves hold points. A point
 * near a center line goes into every child on that line, so one point can sit in several leaves.
 * Queries descend only into children whose box comes within the radius of the query point.
 */
using System.Collections.Generic;

namespace Mirilix.Util._3D
{
    class NurbsQuadtreeNode
    {
        /// <summary>
        /// Width of the overlap band around center lines in AddPoint, and the half-width below
        /// which a leaf no longer splits.
        /// </summary>
        private static double Epsilon = 0.000001;
        /// <summary>
        /// Most points a leaf keeps before trying to split; the ninth point triggers it.
        /// </summary>
        private static int NodeCount = 8;

        private static int UL = 0;
        private static int UR = 1;
        private static int BL = 2;
        private static int BR = 3;

        private HashSet<NurbsBuilder.Point> m_points;
        private NurbsQuadtreeNode[] m_nodes;
        private UVPair m_boundingMin;
        private UVPair m_boundingMax;

        private UVPair m_center;
        private bool m_isLeaf;

        public NurbsQuadtreeNode(UVPair pMin, UVPair pMax){
            m_boundingMin = pMin;
            m_boundingMax = pMax;
            m_center = (pMin + pMax) / 2.0;
            m_isLeaf = true;

            m_points = new HashSet<NurbsBuilder.Point>();
            m_nodes = null;
        }

        public void AddPoint(NurbsBuilder.Point pPoint)
        {
            // AddPoint never checks the node's box, so a point outside the root still lands in the
            // child on its side of each center line.
            if (m_isLeaf)
            {
                m_points.Add(pPoint);
                // Splitting stops only when both half-widths are within Epsilon, so a cluster of
                // coincident points ends in one tiny leaf instead of recursing without end.
                if (m_points.Count > NodeCount &&
                    (m_center.U - m_boundingMin.U > Epsilon || m_center.V - m_boundingMin.V > Epsilon))
                {
                    //Split!
                    m_isLeaf = false;
                    m_nodes = new NurbsQuadtreeNode[4];
                    // UL covers low U and high V, UR high U and high V, BL low U and low V, BR
                    // high U and low V; all four meet at the center.
                    m_nodes[UL] = new NurbsQuadtreeNode(new UVPair(m_boundingMin.U, m_center.V), new UVPair(m_center.U, m_boundingMax.V));
                    m_nodes[UR] = new NurbsQuadtreeNode(new UVPair(m_center.U, m_center.V), new UVPair(m_boundingMax.U, m_boundingMax.V));
                    m_nodes[BL] = new NurbsQuadtreeNode(new UVPair(m_boundingMin.U, m_boundingMin.V), new UVPair(m_center.U, m_center.V));
                    m_nodes[BR] = new NurbsQuadtreeNode(new UVPair(m_center.U, m_boundingMin.V), new UVPair(m_boundingMax.U, m_center.V));

                    // m_isLeaf is already false, so each call here goes to the children and never
                    // adds to the set being iterated.
                    foreach (NurbsBuilder.Point pt in m_points)
                    {
                        AddPoint(pt);
                    }
                    m_points = null;
                }
            }
            else {
                //Points within Epsilon of the center lines are added to every
                //  neighbouring node so that crossing points are not missed.
                //  This may cause some extra equations to be solved.
                if (pPoint.UV.U < m_center.U + Epsilon)
                {
                    // With center (0.5, 0.5), a point at (0.5, 0.2) passes both U tests but only
                    // the low-V test, so it goes to BL and BR; a point exactly at the center goes
                    // to all four.
                    if (pPoint.UV.V < m_center.V + Epsilon)
                    {
                        m_nodes[BL].AddPoint(pPoint);
                    }
                    if (pPoint.UV.V > m_center.V - Epsilon)
                    {
                        m_nodes[UL].AddPoint(pPoint);
                    }
                }
                if (pPoint.UV.U > m_center.U - Epsilon)
                {
                    if (pPoint.UV.V < m_center.V + Epsilon)
                    {
                        m_nodes[BR].AddPoint(pPoint);
                    }
                    if (pPoint.UV.V > m_center.V - Epsilon)
                    {
                        m_nodes[UR].AddPoint(pPoint);
                    }
                }
            }
        }

        /// <summary>
        /// Clamps p into the box to get the box point nearest p, then tests that distance strictly
        /// under r; p inside the box gives zero. Box [0,1]x[0,1], p (1.5, 0.5): nearest (1, 0.5),
        /// distance 0.5, so r 0.6 passes and r 0.5 fails. A zero radius never passes.
        /// </summary>
        private bool IsWithin(UVPair p, double r)
        {
            UVPair closestPt = p;

            //Restrict the point to our box
            if (closestPt.U < m_boundingMin.U)
                closestPt.U = m_boundingMin.U;
            if (closestPt.U > m_boundingMax.U)
                closestPt.U = m_boundingMax.U;
            if (closestPt.V < m_boundingMin.V)
                closestPt.V = m_boundingMin.V;
            if (closestPt.V > m_boundingMax.V)
                closestPt.V = m_boundingMax.V;

            //See if the point within the radius
            return (closestPt - p).LengthSquared() < r * r;
        }

        /// <summary>
        /// Unions the whole point sets of every leaf whose box comes within pRadius, with no
        /// per-point distance test, so results can lie outside the radius. A leaf returns its own
        /// stored set, so a root that never split hands out its internal set.
        /// </summary>
        public HashSet<NurbsBuilder.Point> GetPointsFromBoxes(UVPair pQuery, double pRadius)
        {
            if (m_isLeaf) return m_points;

            HashSet<NurbsBuilder.Point> retVal = new HashSet<NurbsBuilder.Point>();
            foreach (NurbsQuadtreeNode node in m_nodes)
            {
                if (node.IsWithin(pQuery, pRadius))
                {
                    HashSet<NurbsBuilder.Point> points = node.GetPointsFromBoxes(pQuery, pRadius);
                    foreach (NurbsBuilder.Point pt in points)
                    {
                        retVal.Add(pt);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same descent as GetPointsFromBoxes, but a leaf point is kept only if its distance to
        /// pQuery is strictly under pRadius; the result is always a new set, and a point stored in
        /// several leaves appears once.
        /// </summary>
        public HashSet<NurbsBuilder.Point> GetPointsInRadius(UVPair pQuery, double pRadius)
        {
            HashSet<NurbsBuilder.Point> retVal = new HashSet<NurbsBuilder.Point>();
            if (m_isLeaf)
            {
                foreach (NurbsBuilder.Point pt in m_points)
                {
                    if ((pt.UV - pQuery).LengthSquared() < pRadius * pRadius)
                    {
                        retVal.Add(pt);
                    }
                }
            }
            else
            {
                foreach (NurbsQuadtreeNode node in m_nodes)
                {
                    if (node.IsWithin(pQuery, pRadius))
                    {
                        HashSet<NurbsBuilder.Point> points = node.GetPointsInRadius(pQuery, pRadius);
                        foreach (NurbsBuilder.Point pt in points)
                        {
                            retVal.Add(pt);
                        }
                    }
                }
            }
            return retVal;
        }
    }
}
