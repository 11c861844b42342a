using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.BooleanOps
{
	/// <summary>
	/// Defines a three-dimensional map of items.
	/// </summary>
	/// <typeparam name="T">The type of items that will be mapped.</typeparam>
	public class Octree<T>
	{
		private enum NodeType
		{
			Group, Leaf
		}

		/// <summary>
		/// Describes a delegate that is used to compute an item's minimum <see cref="BBVector3"/> position.
		/// </summary>
		/// <param name="pItem">The item.</param>
		/// <returns>The minimum position.</returns>
		public delegate BBVector3 MinimumPosition(T pItem);

		/// <summary>
		/// Describes a delegate that is used to compute an item's maximum <see cref="BBVector3"/> position.
		/// </summary>
		/// <param name="pItem">The item.</param>
		/// <returns>The maximum position.</returns>
		public delegate BBVector3 MaximumPosition(T pItem);

		/// <summary>
		/// Describes a delegate that is used to determine if an item is contained by a bounding box.
		/// </summary>
		/// <param name="pItem">The item.</param>
		/// <param name="pBoundingBox">The bounding box.</param>
		/// <returns>True if the item is contained by the bounding box; False otherwise.</returns>
		public delegate bool Fits(T pItem, BBBoundingBox pBoundingBox);

		/// <summary>
		/// Describes a delegate that is used to determine if an item is contained by 
		/// a region defined by a center and radius.
		/// </summary>
		/// <param name="pItem">The item to check.</param>
		/// <param name="pCenter">The center of the region.</param>
		/// <param name="pRadius">The radius of the region.</param>
		/// <returns>True if the item is contained by the region; False otherwise.</returns>
		public delegate bool InQuery(T pItem, BBVector3 pCenter, double pRadius);

		private static int MXD = 10;
		private static int MND = 8;

		private int mDepth;
		private NodeType mType;
		private BBVector3 mCenter;
		private BBBoundingBox mBoundingBox;
		private List<T> mItems;
		private Octree<T>[] mNodes;
		private Fits mFits;
		private InQuery mInQuery;
		private double mEpsilon;

		/// <summary>
		/// Represents the amount the bounding box of this octree has to be increased by in order to ensure that it contains all items.
		/// </summary>
		public double Epsilon
		{
			get { return this.mEpsilon; }
			private set { this.mEpsilon = value; }
		}

		/// <summary>
		/// Creates an Octree.
		/// </summary>
		/// <param name="pItems">The items to insert into the map.  These items will determine the map's bounding box.</param>
		/// <param name="pMinPosition">A delegate that is used to compute an item's minimum position.</param>
		/// <param name="pMaxPosition">A delegate that is used to compute an item's maximum position.</param>
		/// <param name="pFits">A delegate that is used to determine if an item fits within a bounding box.</param>
		/// <param name="pInQuery">A delegate that is used to determine if an item fits within a given region.</param>
		public Octree(IEnumerable<T> pItems, MinimumPosition pMinPosition, MaximumPosition pMaxPosition, Fits pFits, InQuery pInQuery)
		{
			this.mFits = pFits;
			this.mInQuery = pInQuery;
			// Starts inverted (minimum at the largest value, maximum at the smallest) so the first
			// item's bounds replace both corners; with no items the box stays inverted.
			BBBoundingBox bbox = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);
			// Items are buffered because the bounding box must be final before any item is
			// inserted, and pItems may only be enumerable once.
			List<T> tmp = new List<T>();
			foreach (T item in pItems)
			{
				bbox.Minimum = BBVector3.Minimize(bbox.Minimum, pMinPosition(item));
				bbox.Maximum = BBVector3.Maximize(bbox.Maximum, pMaxPosition(item));
				tmp.Add(item);
			}
			this.mBoundingBox = bbox;
			this.mCenter = (this.mBoundingBox.Minimum + this.mBoundingBox.Maximum) / 2.0;
			this.mType = NodeType.Leaf;
			this.mItems = new List<T>();
			this.mDepth = 0;
			BBVector3 maxVal = BBVector3.Maximize(BBVector3.Abs(this.mBoundingBox.Minimum), BBVector3.Abs(this.mBoundingBox.Maximum));
			// Padding scales with the largest absolute coordinate: if the farthest coordinate is
			// 500, the box grows by 5e-6 on every side, so items lying on the exact bounds still
			// pass the Fits test after rounding.
			this.Epsilon = Math.Max(maxVal.X, Math.Max(maxVal.Y, maxVal.Z)) / 100000000.0;
			this.mBoundingBox.Minimum -= new BBVector3(this.Epsilon, this.Epsilon, this.Epsilon);
			this.mBoundingBox.Maximum += new BBVector3(this.Epsilon, this.Epsilon, this.Epsilon);
			foreach (T item in tmp)
				this.Insert(item);
		}

		private Octree(BBVector3 pMinimum, BBVector3 pDiameter, int pDepth, Fits pFits, InQuery pInQuery, double pEpsilon)
		{
			this.mFits = pFits;
			this.mInQuery = pInQuery;
			this.mBoundingBox = new BBBoundingBox(pMinimum, pMinimum + pDiameter);
			this.mCenter = (this.mBoundingBox.Minimum + this.mBoundingBox.Maximum) / 2.0;
			this.mType = NodeType.Leaf;
			this.mItems = new List<T>();
			this.mDepth = pDepth;
			this.Epsilon = pEpsilon;
			// Every child is padded by the same epsilon as the root, so neighbouring children
			// overlap slightly and an item on a shared face can land in both.
			this.mBoundingBox.Minimum -= new BBVector3(this.Epsilon, this.Epsilon, this.Epsilon);
			this.mBoundingBox.Maximum += new BBVector3(this.Epsilon, this.Epsilon, this.Epsilon);
		}

		private void Subdivide()
		{
			// Each child spans half of this node's padded box, starting at the padded minimum; the
			// children's own padding then widens them further.
			BBVector3 tmpDiam = (this.mBoundingBox.Maximum - this.mBoundingBox.Minimum) / 2;
			double xStd = ((this.mBoundingBox.Maximum.X - this.mBoundingBox.Minimum.X) / 2.0);
			double yStd = ((this.mBoundingBox.Maximum.Y - this.mBoundingBox.Minimum.Y) / 2.0);
			double zStd = ((this.mBoundingBox.Maximum.Z - this.mBoundingBox.Minimum.Z) / 2.0);
			BBVector3 tmpMin = this.mBoundingBox.Minimum;
			int tmpD = this.mDepth + 1;
			this.mNodes = new Octree<T>[8];
			// Child order: 0-3 run round the lower z half (origin, +x, +x+y, +y), 4-7 repeat that
			// pattern in the upper z half.
			this.mNodes[0] = new Octree<T>(tmpMin, tmpDiam, tmpD, this.mFits, this.mInQuery, this.Epsilon);
			this.mNodes[1] = new Octree<T>(tmpMin + new BBVector3(xStd, 0, 0), tmpDiam, tmpD, this.mFits, this.mInQuery, this.Epsilon);
			this.mNodes[2] = new Octree<T>(tmpMin + new BBVector3(xStd, yStd, 0), tmpDiam, tmpD, this.mFits, this.mInQuery, this.Epsilon);
			this.mNodes[3] = new Octree<T>(tmpMin + new BBVector3(0, yStd, 0), tmpDiam, tmpD, this.mFits, this.mInQuery, this.Epsilon);
			this.mNodes[4] = new Octree<T>(tmpMin + new BBVector3(0, 0, zStd), tmpDiam, tmpD, this.mFits, this.mInQuery, this.Epsilon);
			this.mNodes[5] = new Octree<T>(tmpMin + new BBVector3(xStd, 0, zStd), tmpDiam, tmpD, this.mFits, this.mInQuery, this.Epsilon);
			this.mNodes[6] = new Octree<T>(tmpMin + new BBVector3(xStd, yStd, zStd), tmpDiam, tmpD, this.mFits, this.mInQuery, this.Epsilon);
			this.mNodes[7] = new Octree<T>(tmpMin + new BBVector3(0, yStd, zStd), tmpDiam, tmpD, this.mFits, this.mInQuery, this.Epsilon);
		}

		private void LeafSplit()
		{
			// The type switches to Group before reinserting, so Insert sends each held item down
			// to the children; only an item that fits no child comes back into this list.
			List<T> tmpList = this.mItems;
			this.mItems = new List<T>();
			this.mType = NodeType.Group;
			foreach (T item in tmpList)
				this.Insert(item);
		}

		/// <summary>
		/// Inserts an item into the map.
		/// </summary>
		/// <param name="pItem">The item to insert.</param>
		public void Insert(T pItem)
		{
			if (pItem == null)
			{
				return;
			}

			switch (this.mType)
			{
				case NodeType.Leaf:
					this.mItems.Add(pItem);
					// A leaf splits once it holds more than MND items, but only above depth MXD;
					// leaves at the depth limit grow without bound.
					if (this.mDepth < Octree<T>.MXD && this.mItems.Count > Octree<T>.MND)
						this.LeafSplit();
					break;
				case NodeType.Group:
					if (this.mNodes == null)
						this.Subdivide();
					// An item is added to every child whose box it fits, so it may be stored
					// several times; GetItems collects into a HashSet so each is reported once.
					bool found = false;
					foreach (Octree<T> item in this.mNodes)
					{
						if (this.mFits(pItem, item.mBoundingBox))
						{
							found = true;
							item.Insert(pItem);
						}
					}
					// An item that fits no child stays in this node.
					if (!found)
						this.mItems.Add(pItem);
					break;
			}
		}

		/// <summary>
		/// Gets all the items within the given region.
		/// </summary>
		/// <param name="pCenter">The center of the region.</param>
		/// <param name="pRadius">The radius of the region.</param>
		/// <returns>A HashSet of items.</returns>
		public HashSet<T> GetItems(BBVector3 pCenter, double pRadius)
		{
			HashSet<T> items = new HashSet<T>();
			this.GetItems(items, pCenter, pRadius);
			return items;
		}

		private void GetItems(HashSet<T> pSet, BBVector3 pCenter, double pRadius)
		{
			// Clamping the centre into the box gives the nearest box point; if that is farther
			// than the radius, nothing in this subtree can match.
			BBVector3 vec = BBVector3.Minimize(pCenter, this.mBoundingBox.Maximum);
			vec = BBVector3.Maximize(vec, this.mBoundingBox.Minimum);
			if (BBVector3.Distance(vec, pCenter) > pRadius)
				return;

			foreach (T item in this.mItems)
			{
				// Narrow Phase
				if (this.mInQuery(item, pCenter, pRadius))
					pSet.Add(item);
			}
			if (this.mType == NodeType.Group)
			{
				foreach (Octree<T> item in this.mNodes)
					item.GetItems(pSet, pCenter, pRadius);
			}
		}

		public override string ToString()
		{
			string o = "Octree - " + this.mType;
			if (this.mType == NodeType.Leaf)
				o += " [" + (this.mItems != null ? this.mItems.Count : 0) + "]";
			o += "  " + this.mBoundingBox.ToString();
			return o;
		}
	}
}
