using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    /// <summary>
    /// Class providing octree data structure.
    /// </summary>
    /// <typeparam name="T">object type</typeparam> 
    public class Octree<T>
    {
        /// <summary>
        /// A leaf splits once it holds more than MAX_COUNT items, unless it is already at
        /// MAX_DEPTH. Leaves at that depth grow without limit.
        /// </summary>
        private static int MAX_COUNT = 8;
        private static int MAX_DEPTH = 10;
        private int m_iDepth;
        private NodeType m_eType;
        private BBVector3 m_oCenter;
        private BBBoundingBox m_oBoundingBox;

        /// <summary>
        /// Delegate to determine the minimum get position for an object of type T
        /// </summary>
        /// <param name="pItem">item</param>
        /// <returns></returns>
        public delegate BBVector3 MinimumPosition(T pItem);

        /// <summary>
        /// Delegate to determine the maximum get position for an object of type T
        /// </summary>
        /// <param name="pItem">item</param>
        /// <returns></returns>
        public delegate BBVector3 MaximumPosition(T pItem);

        /// <summary>
        /// Delegate to determine whether an object of type T fits within a bounding box.
        /// </summary>
        /// <param name="pItem">item</param>
        /// <param name="pBoundingBox">bounding box</param>
        /// <returns>whether an object of type T fits within a bounding box</returns>
        public delegate bool Fits(T pItem, BBBoundingBox pBoundingBox);

        /// <summary>
        /// Delegate to determine whether an object of type T is in a search query
        /// </summary>
        /// <param name="pItem">item</param>
        /// <param name="pCenter">center</param>
        /// <param name="pRadius">radius</param>
        /// <returns></returns>
        public delegate bool InQuery(T pItem, BBVector3 pCenter, double pRadius);

        private List<T> m_oItems;
        private Octree<T>[] m_oChildren;
        private Fits m_fFits;
        private InQuery m_fInQuery;

        public double Epsilon { get; private set; }

        /// <summary>
        /// A constructor that uses a list of items to create the octree root.
        /// </summary>
        /// <param name="pItems">a set of items</param>
        /// <param name="pMinPosition">delegate to get minimum get position</param>
        /// <param name="pMaxPosition">delegate to get maximum get position</param>
        /// <param name="pFits">delegate to return bounding box fits test</param>
        /// <param name="pInQuery">delegate to return spatial query test</param>
        public Octree(IEnumerable<T> pItems, MinimumPosition pMinPosition, MaximumPosition pMaxPosition, Fits pFits, InQuery pInQuery)
        {
            m_fFits = pFits;
            m_fInQuery = pInQuery;
            // The box starts inverted so that the first item sets both corners.
            BBBoundingBox oBoundingBox = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);
            List<T> oItems = new List<T>();

            foreach (T oItem in pItems)
            {
                oBoundingBox.Minimum = BBVector3.Minimize(oBoundingBox.Minimum, pMinPosition(oItem));
                oBoundingBox.Maximum = BBVector3.Maximize(oBoundingBox.Maximum, pMaxPosition(oItem));
                oItems.Add(oItem);
            }
            m_oBoundingBox = oBoundingBox;
            m_oCenter = (m_oBoundingBox.Minimum + m_oBoundingBox.Maximum) / 2.0;
            m_eType = NodeType.Leaf;
            m_oItems = new List<T>();
            m_iDepth = 0;

            // Epsilon is the largest absolute coordinate divided by 1e8. Coordinates up to 500
            // give 5e-6. The box grows by it on every side so points on the boundary still fit
            // after rounding.
            BBVector3 oMax = BBVector3.Maximize(BBVector3.Abs(m_oBoundingBox.Minimum), BBVector3.Abs(m_oBoundingBox.Maximum));
            Epsilon = System.Math.Max(oMax.X, System.Math.Max(oMax.Y, oMax.Z)) / 100000000f;
            m_oBoundingBox.Minimum -= new BBVector3(Epsilon, Epsilon, Epsilon);
            m_oBoundingBox.Maximum += new BBVector3(Epsilon, Epsilon, Epsilon);
            foreach (T oItem in oItems)
            {
                Insert(oItem);
            }
        }

        /// Hand Made to make an octree with a default center, diameter, and depth. Used by octree.Insert.
        private Octree(BBVector3 pMinimum, BBVector3 pDiameter, int pDepth, Fits pFits, InQuery pInQuery, double pEpsilon)
        {
            m_fFits = pFits;
            m_fInQuery = pInQuery;
            m_oBoundingBox = new BBBoundingBox(pMinimum, pMinimum + pDiameter);
            m_oCenter = (m_oBoundingBox.Minimum + m_oBoundingBox.Maximum) / 2.0;
            m_eType = NodeType.Leaf;
            m_oItems = new List<T>();
            m_iDepth = pDepth;
            Epsilon = pEpsilon;
            // Children are padded by the same Epsilon, so neighbouring children overlap and an
            // item near a shared face can fit more than one.
            m_oBoundingBox.Minimum -= new BBVector3(Epsilon, Epsilon, Epsilon);
            m_oBoundingBox.Maximum += new BBVector3(Epsilon, Epsilon, Epsilon);
        }

        /// <summary>
        /// Internal method used to insert an item into the octree and calls upon
        /// split method to split the node if it reaches its capacity.
        /// </summary>
        /// <param name="pItem">item</param>
        public void Insert(T pItem)
        {
            if (pItem == null)
            {
                return;
            }
            switch (m_eType)
            {
                case NodeType.Group:
                    if (m_oChildren == null)
                    {
                        InitializeChildren();
                    }
                    bool bFound = false;
                    // The item is inserted into every child it fits, not just the first. GetItems
                    // collects into a HashSet, so such copies appear once in the result.
                    foreach (Octree<T> oOctree in m_oChildren)
                    {
                        if (m_fFits(pItem, oOctree.m_oBoundingBox))
                        {
                            bFound = true;
                            oOctree.Insert(pItem);
                        }
                    }
                    if (!bFound)
                    {
                        m_oItems.Add(pItem);
                    }
                    break;
                case NodeType.Leaf:
                    m_oItems.Add(pItem);
                    if (m_iDepth < MAX_DEPTH && m_oItems.Count > MAX_COUNT)
                    {
                        Split();
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets a hashset of items from a center and radius.
        /// </summary>
        /// <param name="pCenter">center of search region</param>
        /// <param name="pRadius">radius of search region</param>
        /// <returns></returns>
        public HashSet<T> GetItems(BBVector3 pCenter, double pRadius)
        {
            HashSet<T> oItemHashSet = new HashSet<T>();
            GetItems(oItemHashSet, pCenter, pRadius);
            return oItemHashSet;
        }

        // Should look for intersections between bounds and radius
        private void GetItems(HashSet<T> pCollection, BBVector3 pCenter, double pRadius)
        {
            // The center is clamped to the node box to get its nearest point there, and the
            // subtree is skipped when that point is farther than the radius. With center X 12 and
            // box Maximum X 10, the distance is at least 2.
            if (BBVector3.Distance(BBVector3.Maximize(BBVector3.Minimize(pCenter, m_oBoundingBox.Maximum), m_oBoundingBox.Minimum), pCenter) > pRadius)
            {
                return;
            }
            foreach (T oItem in m_oItems)
            {
                if (m_fInQuery(oItem, pCenter, pRadius))
                {
                    pCollection.Add(oItem);
                }
            }
            if (m_eType == NodeType.Group)
            {
                foreach (Octree<T> oOctree in m_oChildren)
                {
                    oOctree.GetItems(pCollection, pCenter, pRadius);
                }
            }
        }

        private void InitializeChildren()
        {
            // Each child is half the parent's padded size. The children start from the padded
            // minimum, and each adds its own padding on top.
            BBVector3 oDiameter = (m_oBoundingBox.Maximum - m_oBoundingBox.Minimum) / 2.0;
            double fWidth = (m_oBoundingBox.Maximum.X - m_oBoundingBox.Minimum.X) / 2.0;
            double fHeight = (m_oBoundingBox.Maximum.Y - m_oBoundingBox.Minimum.Y) / 2.0;
            double fLength = (m_oBoundingBox.Maximum.Z - m_oBoundingBox.Minimum.Z) / 2.0;
            BBVector3 oMinPoint = m_oBoundingBox.Minimum;
            int iDepth = m_iDepth + 1;
            m_oChildren = new Octree<T>[8];
            m_oChildren[0] = new Octree<T>(oMinPoint, oDiameter, iDepth, m_fFits, m_fInQuery, this.Epsilon);
            m_oChildren[1] = new Octree<T>(oMinPoint + new BBVector3(fWidth, 0f, 0f), oDiameter, iDepth, m_fFits, m_fInQuery, this.Epsilon);
            m_oChildren[2] = new Octree<T>(oMinPoint + new BBVector3(fWidth, fHeight, 0f), oDiameter, iDepth, m_fFits, m_fInQuery, this.Epsilon);
            m_oChildren[3] = new Octree<T>(oMinPoint + new BBVector3(0f, fHeight, 0f), oDiameter, iDepth, m_fFits, m_fInQuery, this.Epsilon);
            m_oChildren[4] = new Octree<T>(oMinPoint + new BBVector3(0f, 0f, fLength), oDiameter, iDepth, m_fFits, m_fInQuery, this.Epsilon);
            m_oChildren[5] = new Octree<T>(oMinPoint + new BBVector3(fWidth, 0f, fLength), oDiameter, iDepth, m_fFits, m_fInQuery, this.Epsilon);
            m_oChildren[6] = new Octree<T>(oMinPoint + new BBVector3(fWidth, fHeight, fLength), oDiameter, iDepth, m_fFits, m_fInQuery, this.Epsilon);
            m_oChildren[7] = new Octree<T>(oMinPoint + new BBVector3(0f, fHeight, fLength), oDiameter, iDepth, m_fFits, m_fInQuery, this.Epsilon);
        }

        private void Split()
        {
            // m_oItems is cleared before reinserting because the node is now a Group. Insert then
            // passes each item to the children, and a group node keeps only items that fit no
            // child.
            List<T> oItems = m_oItems;
            m_oItems = new List<T>();
            m_eType = NodeType.Group;
            foreach (T oItem in oItems)
            {
                Insert(oItem);
            }
        }

        /// <summary>
        /// Returns the octree as a string representation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string sOut = "Octree - " + m_eType.ToString();
            if (m_eType == NodeType.Leaf)
            {
                sOut += " [" + (m_oItems != null ? m_oItems.Count : 0) + "]";
            }
            sOut += "  " + m_oBoundingBox.ToString();
            return sOut;
        }

        private enum NodeType
        {
            Group,
            Leaf
        }
    }
}
