/*
 * A generic octree whose items are placed and queried through caller-supplied delegates: the
 * minimum and maximum positions are used only while the root box is built, Fits picks the children
 * that take an item, and InQuery filters items during a radius search. Each box is widened by an
 * epsilon taken from the largest coordinate. A leaf that holds more than eight items below depth
 * ten is split into eight octants, and its items are reinserted into every octant they fit. Items
 * that fit no child stay in the parent. Because one item can sit in several nodes, a search
 * gathers results into a HashSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    public class Octree<T>
    {
        /// <summary>
        /// A leaf splits once its count goes above MAX_COUNT, but only below MAX_DEPTH; leaves at
        /// depth 10 keep growing without limit.
        /// </summary>
        private static int MAX_COUNT = 8;
        private static int MAX_DEPTH = 10;

        public delegate BBVector3 MinimumPosition(T pItem);
        public delegate BBVector3 MaximumPosition(T pItem);
        public delegate bool InQuery(T pItem, BBVector3 pCenter, double pRadius);
        public delegate bool Fits(T pItem, BBBoundingBox pBoundingBox);

        private enum NodeType
        {
            Group,
            Leaf
        }

        private int m_iDepth;
        private NodeType m_eType;
        private BBVector3 m_oCenter;
        private BBBoundingBox m_oBoundingBox;
        private List<T> m_oItems;
        private Octree<T>[] m_oChildren;

        private Fits m_fFits;
        private InQuery m_fInQuery;

        public double Epsilon
        {
            get;
            private set;
        }

        /// <summary>
        /// The items are enumerated once and buffered, because the root box must be known before
        /// anything is inserted.
        /// </summary>
        public Octree(IEnumerable<T> pItems, MinimumPosition pMinPosition, MaximumPosition pMaxPosition, Fits pFits, InQuery pInQuery)
        {
            m_fFits = pFits;
            m_fInQuery = pInQuery;

            // The box starts inverted, Minimum at MaxValue and Maximum at MinValue, so the first
            // item sets both bounds.
            BBBoundingBox loBoundingBox = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);
            List<T> loItems = new List<T>();

            foreach (T loItem in pItems)
            {
                loBoundingBox.Minimum = BBVector3.Minimize(loBoundingBox.Minimum, pMinPosition(loItem));
                loBoundingBox.Maximum = BBVector3.Maximize(loBoundingBox.Maximum, pMaxPosition(loItem));
                loItems.Add(loItem);
            }

            m_oBoundingBox = loBoundingBox;
            m_oCenter = (m_oBoundingBox.Minimum + m_oBoundingBox.Maximum) / 2;

            m_eType = NodeType.Leaf;
            m_oItems = new List<T>();

            m_iDepth = 0;

            BBVector3 loMaxValue = BBVector3.Maximize(BBVector3.Abs(m_oBoundingBox.Minimum), BBVector3.Abs(m_oBoundingBox.Maximum));

            // Epsilon is the largest absolute coordinate divided by 1e8. For example, bounds from
            // (-50,0,0) to (200,10,5) give 200 / 1e8 = 2e-6, so the tolerance scales with the size
            // of the model.
            Epsilon = Math.Max(loMaxValue.X, Math.Max(loMaxValue.Y, loMaxValue.Z)) / 100000000d;

            // Growing the box by Epsilon lets items that lie exactly on the outer bounds pass an
            // inclusive Fits test.
            m_oBoundingBox.Minimum -= new BBVector3(Epsilon, Epsilon, Epsilon);
            m_oBoundingBox.Maximum += new BBVector3(Epsilon, Epsilon, Epsilon);

            foreach (T loItem in loItems)
            {
                Insert(loItem);
            }
        }

        private Octree(BBVector3 pMinimum, BBVector3 pDiameter, int pDepth, Fits pFits, InQuery pInQuery, double pEpsilon)
        {
            m_fFits = pFits;
            m_fInQuery = pInQuery;

            // The child box is grown by Epsilon again after being cut from its parent's
            // already-grown box, so neighbouring children overlap by twice Epsilon.
            m_oBoundingBox = new BBBoundingBox(pMinimum, pMinimum + pDiameter);
            m_oCenter = (m_oBoundingBox.Minimum + m_oBoundingBox.Maximum) / 2;

            m_eType = NodeType.Leaf;
            m_oItems = new List<T>();

            m_iDepth = pDepth;

            Epsilon = pEpsilon;

            m_oBoundingBox.Minimum -= new BBVector3(Epsilon, Epsilon, Epsilon);
            m_oBoundingBox.Maximum += new BBVector3(Epsilon, Epsilon, Epsilon);
        }

        public void Insert(T pItem)
        {
            // Null items are ignored; for value types this check never matches.
            if (pItem == null)
                return;

            switch (m_eType)
            {
                case NodeType.Group:
                    {
                        // The children are created on the first insert after a Split, not in Split
                        // itself.
                        if (m_oChildren == null)
                            InitializeChildren();

                        Boolean lbFits = false;

                        // Every fitting child receives the item, not only the first; an item that
                        // fits no child stays in this node.
                        foreach (Octree<T> loOctree in m_oChildren)
                        {
                            if (m_fFits(pItem, loOctree.m_oBoundingBox))
                            {
                                lbFits = true;
                                loOctree.Insert(pItem);
                            }
                        }

                        if (!lbFits)
                        {
                            m_oItems.Add(pItem);
                        }
                    }
                    break;
                case NodeType.Leaf:
                    {
                        m_oItems.Add(pItem);

                        // For example, the ninth item added to a root leaf gives a count of 9,
                        // which exceeds 8 at depth 0 and triggers Split.
                        if (m_iDepth < MAX_DEPTH && m_oItems.Count > MAX_COUNT)
                        {
                            Split();
                        }
                    }
                    break;
            }
        }

        public HashSet<T> GetItems(BBVector3 pCenter, double pRadius)
        {
            HashSet<T> loItems = new HashSet<T>();
            GetItems(loItems, pCenter, pRadius);
            return loItems;
        }

        /// <summary>
        /// Descends only into nodes whose box comes within pRadius of pCenter, and tests each
        /// stored item with InQuery.
        /// </summary>
        private void GetItems(HashSet<T> pCollection, BBVector3 pCenter, double pRadius)
        {
            // Clamping the centre to the box gives the box point nearest to it. For example, for
            // the box (0,0,0)-(1,1,1) and the centre (3,0.5,0.5), the nearest point is (1,0.5,0.5)
            // at a distance of 2, so a radius below 2 skips this node and all of its children.
            BBVector3 loClosestPoint = BBVector3.Maximize(BBVector3.Minimize(pCenter, m_oBoundingBox.Maximum), m_oBoundingBox.Minimum);

            if (BBVector3.Distance(loClosestPoint, pCenter) > pRadius)
                return;

            foreach (T loItem in m_oItems)
            {
                if (m_fInQuery(loItem, pCenter, pRadius))
                {
                    pCollection.Add(loItem);
                }
            }

            // Group nodes are checked as well as leaves, because they keep the items that fit no
            // child.
            if (m_eType == NodeType.Group)
            {
                foreach (Octree<T> loNode in m_oChildren)
                {
                    loNode.GetItems(pCollection, pCenter, pRadius);
                }
            }
        }

        private void InitializeChildren()
        {
            // loDiameter holds half the box extent, the same value as the three lnRadius
            // components, so every octant is exactly half the parent along each axis.
            BBVector3 loDiameter = (m_oBoundingBox.Maximum - m_oBoundingBox.Minimum) / 2;
            double lnRadiusX = (m_oBoundingBox.Maximum.X - m_oBoundingBox.Minimum.X) / 2;
            double lnRadiusY = (m_oBoundingBox.Maximum.Y - m_oBoundingBox.Minimum.Y) / 2;
            double lnRadiusZ = (m_oBoundingBox.Maximum.Z - m_oBoundingBox.Minimum.Z) / 2;

            BBVector3 loMinimum = m_oBoundingBox.Minimum;

            int lnDepth = m_iDepth + 1;

            // Octants 0 to 3 go around the lower Z half, starting at the minimum corner and moving
            // through +X, +X+Y and +Y; octants 4 to 7 repeat that order in the upper Z half.
            m_oChildren = new Octree<T>[8];
            m_oChildren[0] = new Octree<T>(loMinimum, loDiameter, lnDepth, m_fFits, m_fInQuery, Epsilon);
            m_oChildren[1] = new Octree<T>(loMinimum + new BBVector3(lnRadiusX, 0, 0), loDiameter, lnDepth, m_fFits, m_fInQuery, Epsilon);
            m_oChildren[2] = new Octree<T>(loMinimum + new BBVector3(lnRadiusX, lnRadiusY, 0), loDiameter, lnDepth, m_fFits, m_fInQuery, Epsilon);
            m_oChildren[3] = new Octree<T>(loMinimum + new BBVector3(0, lnRadiusY, 0), loDiameter, lnDepth, m_fFits, m_fInQuery, Epsilon);
            m_oChildren[4] = new Octree<T>(loMinimum + new BBVector3(0, 0, lnRadiusZ), loDiameter, lnDepth, m_fFits, m_fInQuery, Epsilon);
            m_oChildren[5] = new Octree<T>(loMinimum + new BBVector3(lnRadiusX, 0, lnRadiusZ), loDiameter, lnDepth, m_fFits, m_fInQuery, Epsilon);
            m_oChildren[6] = new Octree<T>(loMinimum + new BBVector3(lnRadiusX, lnRadiusY, lnRadiusZ), loDiameter, lnDepth, m_fFits, m_fInQuery, Epsilon);
            m_oChildren[7] = new Octree<T>(loMinimum + new BBVector3(0, lnRadiusY, lnRadiusZ), loDiameter, lnDepth, m_fFits, m_fInQuery, Epsilon);
        }

        /// <summary>
        /// The items are cleared and the node type changed before reinserting, so Insert passes
        /// them down to the new children; the node keeps only items that fit no child.
        /// </summary>
        private void Split()
        {
            List<T> loItems = m_oItems;
            m_oItems = new List<T>();
            m_eType = NodeType.Group;

            foreach (T loItem in loItems)
            {
                Insert(loItem);
            }
        }

        public override string ToString()
        {
            // Leaves also show their item count, and every node shows its box, Epsilon padding
            // included.
            string lcString = "Octree - " + m_eType;
            if (m_eType == NodeType.Leaf)
                lcString += " [" + ((m_oItems != null) ? m_oItems.Count : 0) + "]";

            lcString += "  " + m_oBoundingBox;

            return lcString;
        }
    }
}
