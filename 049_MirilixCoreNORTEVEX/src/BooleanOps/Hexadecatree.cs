/*
 * Indexes faces by their plane in four dimensions: the three normal components and the plane
 * distance. The public constructor sizes the root to the bounds of all plane vectors and then
 * inserts every face. A leaf holding more than eight faces above the depth limit becomes a group,
 * which creates sixteen half-size children and pushes its faces down into them. GetItems returns
 * the faces whose plane is nearly parallel to a query plane and whose distance lies within a
 * radius of it. It prunes any node whose bounds lie farther from the query than that radius.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    /// <summary>
    /// Hexadecatree, variation on an octree.. with 16 branches instead of the traditional 8
    /// to account for distance.
    /// </summary>
    internal class Hexadecatree
    {
        /// <summary>
        /// A Leaf stores faces in m_oItems; a Group routes them to m_oChildren, and Split sets its
        /// m_oItems to null.
        /// </summary>
        private enum NodeType
        {
            Group,  //This node has subnodes.
            Leaf    //This node is content only.
        }

        /// <summary>
        /// EPSILON_NORMAL is only exposed through EpsilonNormal; CompareNormal applies its own
        /// 0.99999 threshold.
        /// </summary>
        private static double EPSILON_NORMAL = 1e-9;
        private static int MAX_COUNT = 8;
        /// <summary>
        /// At depth 10 a leaf no longer splits and takes any number of faces.
        /// </summary>
        private static int MAX_DEPTH = 10;

        private int m_iDepth;

        private NodeType m_eType;

        private BBVector4 m_oCenter;

        private BBVector4 m_oMinimum;

        private BBVector4 m_oMaximum;

        /// <summary>
        /// The XYZ parts of the node bounds, cached as BBVector3 so that Fits can compare normals
        /// directly.
        /// </summary>
        private BBVector3 m_oMaximumNormal;
        private BBVector3 m_oMinimumNormal;
        /// <summary>
        /// Widens the normal bounds in Fits so that faces on a boundary are not lost to rounding;
        /// every child uses the root's value.
        /// </summary>
        private BBVector3 m_oNormalEpsilon;

        private double m_dMinimumDistance;
        private double m_dMaximumDistance;

        private List<PolyFace> m_oItems;

        private Hexadecatree[] m_oChildren;

        public Hexadecatree(IEnumerable<PolyFace> pItems)
        {
            // Starting from the extreme values lets the first face set both bounds. With no faces
            // the bounds stay inverted and the root stays an empty leaf, which GetItems returns
            // from at once.
            BBVector4 lMinimum = BBVector4.MaxValue;
            BBVector4 lMaximum = BBVector4.MinValue;

            List<PolyFace> lPolyFaces = new List<PolyFace>();

            // The faces are gathered into a list first because the bounds must be final before any
            // insert, and this also enumerates pItems only once.
            foreach (PolyFace lP in pItems)
            {
                BBVector4 lVector = lP.Plane.Vector;
                lMinimum = BBVector4.Minimize(lMinimum, lVector);
                lMaximum = BBVector4.Maximize(lMaximum, lVector);
                lPolyFaces.Add(lP);
            }

            this.m_oMinimum = lMinimum;
            this.m_oMaximum = lMaximum;

            this.m_oMinimumNormal = new BBVector3(this.m_oMinimum.X, this.m_oMinimum.Y, this.m_oMinimum.Z);
            this.m_oMaximumNormal = new BBVector3(this.m_oMaximum.X, this.m_oMaximum.Y, this.m_oMaximum.Z);
            // The slack is the larger absolute bound divided by 1e7; for example, X bounds of -1
            // and 1 give 1e-7.
            this.m_oNormalEpsilon = BBVector3.Maximize(BBVector3.Abs(new BBVector3(this.m_oMinimum.X, this.m_oMinimum.Y, this.m_oMinimum.Z)),
                                                       BBVector3.Abs(new BBVector3(this.m_oMaximum.X, this.m_oMaximum.Y, this.m_oMaximum.Z))) / 1e7;

            this.m_dMinimumDistance = this.m_oMinimum.W;
            this.m_dMaximumDistance = this.m_oMaximum.W;

            this.m_oCenter = (lMinimum + lMaximum) / 2.0;

            this.m_eType = NodeType.Leaf;

            this.m_oItems = new List<PolyFace>();
            this.m_iDepth = 0;

            // The largest absolute plane distance divided by 10000; for example, distances from
            // -50 to 20 give 0.005. Children receive the same value.
            this.EpsilonDistance = System.Math.Max(System.Math.Abs(this.m_oMaximum.W), System.Math.Abs(this.m_oMinimum.W)) / 10000d;

            foreach (PolyFace lP in lPolyFaces)
            {
                this.Insert(lP);
            }
        }

        /// <summary>
        /// Create a child item.
        /// </summary>
        /// <param name="pMinimum"></param>
        /// <param name="pDiameter"></param>
        private Hexadecatree(BBVector4 pMinimum, BBVector4 pDiameter, int pDepth, double pEpsilonDistance, BBVector3 pNormalEpsilon)
        {
            // The child's box is its corner plus the half-extents computed in InitializeChildren.
            // The tolerances are inherited rather than recomputed.
            this.m_oMinimum = pMinimum;
            this.m_oMaximum = pMinimum + pDiameter;

            this.m_oMinimumNormal = new BBVector3(this.m_oMinimum.X, this.m_oMinimum.Y, this.m_oMinimum.Z);
            this.m_oMaximumNormal = new BBVector3(this.m_oMaximum.X, this.m_oMaximum.Y, this.m_oMaximum.Z);
            this.m_oNormalEpsilon = pNormalEpsilon;

            this.m_dMinimumDistance = this.m_oMinimum.W;
            this.m_dMaximumDistance = this.m_oMaximum.W;

            this.m_oCenter = (this.m_oMinimum + this.m_oMaximum) / 2.0;

            this.m_eType = NodeType.Leaf;

            this.m_oItems = new List<PolyFace>();
            this.m_iDepth = pDepth;

            this.EpsilonDistance = pEpsilonDistance;
        }

        public double EpsilonNormal { get { return EPSILON_NORMAL; } }
        public double EpsilonDistance { get; private set; }

        public void Insert(PolyFace pItem)
        {
            if (pItem == null)
                return;

            switch (this.m_eType)
            {
                case NodeType.Group:
                    {
                        // Children are created on the first insert after a node becomes a group,
                        // and Split causes that insert immediately.
                        if (this.m_oChildren == null)
                        {
                            InitializeChildren();
                        }

                        // A face goes to the first child that fits, in array order. Children
                        // overlap by the slack, so a face on a shared boundary lands in the
                        // lower-numbered child, and a face that fits no child is not stored at
                        // all.
                        foreach (Hexadecatree lChild in m_oChildren)
                        {
                            if (lChild.Fits(pItem))
                            {
                                lChild.Insert(pItem);
                                break;
                            }
                        }
                        break;
                    }
                case NodeType.Leaf:
                    {
                        this.m_oItems.Add(pItem);
                        // Exceeding eight faces, that is on the ninth, splits the leaf unless it
                        // is already at MAX_DEPTH.
                        if (this.m_iDepth < MAX_DEPTH && this.m_oItems.Count > MAX_COUNT)
                        {
                            this.Split();
                        }
                        break;
                    }
            }
        }

        internal void Remove(PolyFace pItem)
        {
            if (pItem == null)
                return;

            switch (this.m_eType)
            {
                case NodeType.Group:
                    {
                        if (m_oChildren == null)
                            return;

                        // Follows the same first-fit path as Insert, so it reaches the leaf where
                        // the face was stored. Leaves emptied by removal are never merged back
                        // into their parent.
                        foreach (Hexadecatree lChild in m_oChildren)
                        {
                            if (lChild.Fits(pItem))
                            {
                                lChild.Remove(pItem);
                                break;
                            }
                        }
                        break;
                    }
                case NodeType.Leaf:
                    this.m_oItems.Remove(pItem);
                    break;
            }
        }

        internal HashSet<PolyFace> GetItems(BBVector4 pCenter, double pRadiusDistance)
        {
            HashSet<PolyFace> lCollection = new HashSet<PolyFace>();
            this.GetItems(lCollection, pCenter, pRadiusDistance);
            return lCollection;
        }

        private void GetItems(HashSet<PolyFace> pCollection, BBVector4 pCenter, double pRadiusDistance)
        {
            if (this.m_eType == NodeType.Leaf && m_oItems.Count == 0)
                return;

            // Clamps the query into the node's box and measures from that closest point. Example:
            // a node with W from 0 to 10 and a query whose normal lies inside the box but whose W
            // is 15 is 5 away; a radius of 4 prunes the node and a radius of 6 descends into it.
            if (BBVector4.Distance(BBVector4.Maximize(BBVector4.Minimize(pCenter, this.m_oMaximum), this.m_oMinimum), pCenter) > pRadiusDistance)
                return;

            if (this.m_eType == NodeType.Leaf)
            {
                BBVector3 lPointNormal = new BBVector3(pCenter.X, pCenter.Y, pCenter.Z);

                foreach (PolyFace lItem in m_oItems)
                {
                    // The same radius that bounds the 4D box test is also applied to the plane
                    // distance alone; the normal is matched by direction instead.
                    if (this.CompareNormal(lItem.Plane.Normal, lPointNormal) && Math.Abs(lItem.Plane.Distance - pCenter.W) <= pRadiusDistance)
                    {
                        pCollection.Add(lItem);

                    }
                }
            }
            else
            {
                foreach (Hexadecatree lChild in this.m_oChildren)
                {
                    lChild.GetItems(pCollection, pCenter, pRadiusDistance);
                }
            }
        }

        private bool CompareNormal(BBVector3 pNormalA, BBVector3 pNormalB)
        {
            // For unit normals, a dot product above 0.99999 means they are within about a quarter
            // of a degree; opposite normals never match.
            return BBVector3.Dot(pNormalA, pNormalB) > 0.99999;
        }

        private bool Fits(PolyFace pItem)
        {
            // The normal must lie within the slack-widened bounds under BBVector3's <= and >=
            // operators. The distance test checks that Min(d, minimum) and Max(d, maximum) still
            // equal the node's bounds at DoubleComparer tolerance 100000, so d must fall between
            // them.
            return pItem.Plane.Normal <= this.m_oMaximumNormal + this.m_oNormalEpsilon && pItem.Plane.Normal >= this.m_oMinimumNormal - m_oNormalEpsilon &&
                   DoubleComparer.Equals(Math.Min(pItem.Plane.Distance, m_dMinimumDistance), m_dMinimumDistance, 100000) &&
                   DoubleComparer.Equals(Math.Max(pItem.Plane.Distance, m_dMaximumDistance), m_dMaximumDistance, 100000);
        }

        private void InitializeChildren()
        {
            // lDiameter holds the same four half-extents. The sixteen offsets cover every
            // combination of zero or a half-extent in X, Y, Z and W, so the children tile the
            // node's box.
            BBVector4 lDiameter = (this.m_oMaximum - this.m_oMinimum) / 2.0;
            double lDX = (this.m_oMaximum.X - this.m_oMinimum.X) / 2.0;
            double lDY = (this.m_oMaximum.Y - this.m_oMinimum.Y) / 2.0;
            double lDZ = (this.m_oMaximum.Z - this.m_oMinimum.Z) / 2.0;
            double lDW = (this.m_oMaximum.W - this.m_oMinimum.W) / 2.0;

            BBVector4 lMinimum = this.m_oMinimum;
            int lNextDepth = m_iDepth + 1;

            this.m_oChildren = new Hexadecatree[16];
            this.m_oChildren[0] = new Hexadecatree(lMinimum, lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[1] = new Hexadecatree(lMinimum + new BBVector4(lDX, 0, 0, 0), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[2] = new Hexadecatree(lMinimum + new BBVector4(lDX, lDY, 0, 0), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[3] = new Hexadecatree(lMinimum + new BBVector4(lDX, 0, lDZ, 0), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[4] = new Hexadecatree(lMinimum + new BBVector4(lDX, 0, 0, lDW), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[5] = new Hexadecatree(lMinimum + new BBVector4(lDX, lDY, lDZ, 0), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[6] = new Hexadecatree(lMinimum + new BBVector4(lDX, lDY, 0, lDW), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[7] = new Hexadecatree(lMinimum + new BBVector4(lDX, 0, lDZ, lDW), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[8] = new Hexadecatree(lMinimum + new BBVector4(lDX, lDY, lDZ, lDW), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[9] = new Hexadecatree(lMinimum + new BBVector4(0, lDY, 0, 0), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[10] = new Hexadecatree(lMinimum + new BBVector4(0, 0, lDZ, 0), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[11] = new Hexadecatree(lMinimum + new BBVector4(0, 0, 0, lDW), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[12] = new Hexadecatree(lMinimum + new BBVector4(0, lDY, lDZ, 0), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[13] = new Hexadecatree(lMinimum + new BBVector4(0, lDY, 0, lDW), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[14] = new Hexadecatree(lMinimum + new BBVector4(0, 0, lDZ, lDW), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
            this.m_oChildren[15] = new Hexadecatree(lMinimum + new BBVector4(0, lDY, lDZ, lDW), lDiameter, lNextDepth, this.EpsilonDistance, this.m_oNormalEpsilon);
        }

        private void Split()
        {
            // The list is detached and the type switched before reinserting, so each Insert call
            // takes the Group branch and creates the children.
            List<PolyFace> lItems = this.m_oItems;
            this.m_oItems = null;
            this.m_eType = NodeType.Group;

            foreach (PolyFace lItem in lItems)
            {
                this.Insert(lItem);
            }
        }

        public override string ToString()
        {
            string lOutput = "Hexadecatree - " + this.m_eType;
            if (this.m_eType == NodeType.Leaf)
                lOutput += " [" + (this.m_oItems != null ? this.m_oItems.Count : 0) + "] ";
            lOutput += this.m_oMinimum + " < " + this.m_oMaximum;
            return lOutput;
        }
    }
}
