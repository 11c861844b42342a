/*
 * Spatial index of faces keyed by their plane as a 4D point, the normal's X, Y and Z plus the
 * distance as W, splitting each crowded leaf into 16 equal boxes. The public constructor sizes the
 * root box to fit every face's plane before inserting any, so all child boxes derive from final
 * bounds. Insert and Remove descend into the first child whose box, widened by the normal and
 * distance tolerances, accepts the face, and FindInPlane prunes boxes by distance to a query plane
 * and collects faces with a nearly equal normal and distance.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Mirilix.Core.Utilities;
using System;
using System.Linq;

namespace Mirilix.NORTEVEX.BooleanOps
{
    internal class Hexadecatree
    {
        #region Types
        private enum NodeType
        {
            Group,
            Leaf
        }
        #endregion

        #region Members
        private int depth;
        private NodeType nodeType;
        private BBVector4 midpoint;
        /// <summary>
        /// Field max holds the componentwise lowest corner of the box and min the highest, as both
        /// constructors fill them; every method here relies on that pairing.
        /// </summary>
        private BBVector4 min;
        private BBVector4 max;
        private BBVector3 maxNormal;
        private BBVector3 minNormal;
        /// <summary>
        /// Tolerance added around the normal bounds in MayContain; computed once at the root and
        /// passed unchanged to every descendant.
        /// </summary>
        private BBVector3 epsilonNormal;
        private double minDistance;
        private double maxDistance;
        private List<PolyFace> items;
        private Hexadecatree[] nodes;
        private double epsilonDistance;
        private static readonly double epsilonNormalMag = 1.0e-9;
        #endregion

        #region Constants
        private static readonly int leafnesstrength = 8;//less than 8 and have reached max depth or better than 8
        /// <summary>
        /// A leaf splits when it holds more than leafnesstrength faces, that is on the ninth
        /// insert, and only while its depth is below MAX_DEPTH; leaves at depth 10 keep any number.
        /// </summary>
        private static readonly int MAX_DEPTH = 10;
        #endregion

        #region Properties
        public double EpsilonNormal
        {
            get { return Hexadecatree.epsilonNormalMag; }
        }

        public double EpsilonDistance
        {
            get { return this.epsilonDistance; }
            private set { this.epsilonDistance = value; }
        }
        #endregion

        #region Constructors

        //posit all of the faces in the optree,
        //create the overarching node to take them all in with highest, leower bounds
        public Hexadecatree(IEnumerable<PolyFace> pItems)
        {
            // Starting from MaxValue and taking Min makes max the componentwise smallest plane
            // vector, and the reverse for min; with no faces both keep these start values.
            BBVector4 max = BBVector4.MaxValue;
            BBVector4 min = BBVector4.MinValue; ;
            // Buffering the faces also means pItems is enumerated only once.
            List<PolyFace> faces = new List<PolyFace>();
            foreach (PolyFace item in pItems)
            {
                BBVector4 currentFaceInfo = item.Plane.Vector;
                max = BBVector4.Min(max, currentFaceInfo);
                min = BBVector4.Max(min, currentFaceInfo);
                faces.Add(item);
            }
            this.max = max;
            this.min = min;
            this.maxNormal = new BBVector3(this.max.X, this.max.Y, this.max.Z);
            this.minNormal = new BBVector3(this.min.X, this.min.Y, this.min.Z);
            this.epsilonNormal = BBVector3.Maximize(BBVector3.Abs(new BBVector3(this.max.X, this.max.Y, this.max.Z)), BBVector3.Abs(new BBVector3(this.min.X, this.min.Y, this.min.Z))) / 10000000.0;
            this.maxDistance = this.max.W;
            this.minDistance = this.min.W;

            this.midpoint = (max + min) / 2.0;
            this.nodeType = NodeType.Leaf;

            this.items = new List<PolyFace>();
            this.depth = 0;
            // For plane distances between -5 and 20 the distance tolerance is 20 / 10000 = 0.002.
            this.EpsilonDistance = Math.Max(Math.Abs(this.min.W), Math.Abs(this.max.W)) / 10000.0;

            foreach (PolyFace f in faces)
            {
                this.Insert(f);
            }
        }

        /// <summary>
        /// pMinimum is the low corner and pDiameter the extent, so the box spans pMinimum to
        /// pMinimum + pDiameter; the tolerances come from the parent instead of being recomputed.
        /// </summary>
        private Hexadecatree(BBVector4 pMinimum, BBVector4 pDiameter, int pDepth, double pEpsilonDistance, BBVector3 pNormalEpsilon)
        {
            this.max = pMinimum;
            this.min = pMinimum + pDiameter;
            this.maxNormal = new BBVector3(this.max.X, this.max.Y, this.max.Z);
            this.minNormal = new BBVector3(this.min.X, this.min.Y, this.min.Z);
            this.epsilonNormal = pNormalEpsilon;

            this.maxDistance = this.max.W;
            this.minDistance = this.min.W;

            this.midpoint = (this.max + this.min) / 2.0;
            this.nodeType = NodeType.Leaf;

            this.items = new List<PolyFace>();
            this.depth = pDepth;
            this.EpsilonDistance = pEpsilonDistance;
        }
        #endregion

        #region Insert & Remove
        public void Insert(PolyFace pItem)
        {
            if (pItem == null)
            {
                return;
            }

            switch (this.nodeType)
            {
                case NodeType.Leaf:
                    this.items.Add(pItem);
                    // The split happens right after the add, so the new face is redistributed
                    // along with the others.
                    if (this.depth < Hexadecatree.MAX_DEPTH && this.items.Count > Hexadecatree.leafnesstrength)
                    {
                        this.ConvertToGroup();
                    }
                    break;
                case NodeType.Group:
                    // Children are created on first use; the reinserts in ConvertToGroup reach
                    // this branch, so a group holding faces always has its children.
                    if (this.nodes == null)
                    {
                        this.CreateNodes();
                    }
                    bool inserted = false;
                    // Only the first accepting child receives the face, so a face on a shared
                    // boundary goes to the lowest-indexed child that takes it.
                    foreach (Hexadecatree nd in this.nodes)
                    {
                        if (nd.MayContain(pItem))
                        {
                            nd.Insert(pItem);
                            inserted = true;
                            break;
                        }
                    }

                    // If no child accepts the face it is stored nowhere; only debug builds report
                    // it.
                    System.Diagnostics.Debug.Assert(inserted, "Failed to insert in group node");
                  
                    break;
                default:
                    Debug.Assert(false, "Invalid node type");
                    break;
            }
        }

        internal void Remove(PolyFace pRemove)
        {
            if (pRemove == null)
            {
                return;
            }

            switch (this.nodeType)
            {
                case NodeType.Leaf:
                    // List.Remove drops only the first matching entry and does nothing when the
                    // face is absent.
                    this.items.Remove(pRemove);
                    break;
                case NodeType.Group:
                    if (this.nodes == null)
                    {
                        return;
                    }
                    // Follows the same first-accepting-child order as Insert, so the face's plane
                    // must be unchanged since insertion for the descent to reach the leaf holding
                    // it.
                    foreach (Hexadecatree nd in this.nodes)
                    {
                        if (nd.MayContain(pRemove))
                        {
                            nd.Remove(pRemove);
                            break;
                        }
                    }
                    break;
                default:
                    Debug.Assert(false, "Invalid node type");
                    break;
            }
        }
        #endregion

        #region Search

        internal HashSet<PolyFace> FindInPlane(BBVector4 pPlane, double pEpsilon)
        {
            HashSet<PolyFace> results = new HashSet<PolyFace>();
            this.FindInPlane(results, pPlane, pEpsilon);
            return results;
        }

        private void FindInPlane(HashSet<PolyFace> pResults, BBVector4 pPlane, double pEpsilon)
        {
            if (this.nodeType == NodeType.Leaf && this.items.Count == 0)
            {
                return;
            }

            // Clamps the query into the box, min being the upper corner and max the lower, so
            // plane becomes the nearest box point, and its squared distance is compared with
            // pEpsilon as given; for pEpsilon 0.01, a query 0.05 outside one face of the box gives
            // 0.0025 and is not pruned.
            BBVector4 plane = BBVector4.Min(pPlane, this.min);
            plane = BBVector4.Max(plane, this.max);
            if (BBVector4.DistanceSquared(plane, pPlane) > pEpsilon)
            {
                return;//too far away
            }

            if (this.nodeType == NodeType.Leaf)
            {
                BBVector3 d = new BBVector3(pPlane.X, pPlane.Y, pPlane.Z);
                foreach (PolyFace face in this.items)
                {
                    // Here the distance difference is compared with pEpsilon unsquared, and the
                    // HashSet keeps each face once.
                    if (NormalMatch(face.Plane.Normal, d) && Math.Abs(face.Plane.Distance - pPlane.W) <= pEpsilon)
                    {
                        pResults.Add(face);
                    }
                }
            }
            else//Group
            {
                foreach (Hexadecatree node in this.nodes)
                {
                    node.FindInPlane(pResults, pPlane, pEpsilon);
                }
            }
        }
        #endregion

        #region Internal Logic

        /// <summary>
        /// For unit normals a dot product above 0.99999 means an angle below about 0.26 degrees;
        /// opposite normals never match.
        /// </summary>
        private bool NormalMatch(BBVector3 pA, BBVector3 pB)
        {
            return BBVector3.Dot(pA, pB) > 0.99999;
        }
        private bool MayContain(PolyFace pItem)
        {
            // The normal must lie inside the box widened by epsilonNormal, judged by BBVector3's
            // <= and >= operators, and the distance must not fall below the low W nor rise above
            // the high W, each side tested with DoubleComparer.Equals and the argument 100000.
            return (pItem.Plane.Normal <= (this.minNormal + this.epsilonNormal)) 
                && (pItem.Plane.Normal >= (this.maxNormal) - this.epsilonNormal)
                && (DoubleComparer.Equals(Math.Min(pItem.Plane.Distance, this.maxDistance), this.maxDistance, 100000))
                && (DoubleComparer.Equals(Math.Max(pItem.Plane.Distance, this.minDistance), this.minDistance, 100000));
        }

        private void CreateNodes()
        {
            // halfDiameter is half the box extent on every axis, and the 16 children are the low
            // corner shifted by that half on each subset of X, Y, Z and W, so together they tile
            // the parent; for a box from (0,0,0,0) to (2,2,2,4), child 4 is shifted on X and W and
            // spans (1,0,0,2) to (2,1,1,4).
            BBVector4 halfDiameter = (this.min - this.max) / 2.0;
            double half4X = (this.min.X - this.max.X) / 2.0;
            double half4Y = (this.min.Y - this.max.Y) / 2.0;
            double half4Z = (this.min.Z - this.max.Z) / 2.0;
            double half4W = (this.min.W - this.max.W) / 2.0;

            BBVector4 currMin = this.max;
            int currDepth = this.depth + 1;
            this.nodes = new Hexadecatree[16];
            this.nodes[0] = new Hexadecatree(currMin, halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[1] = new Hexadecatree(currMin + new BBVector4(half4X, 0, 0, 0), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[2] = new Hexadecatree(currMin + new BBVector4(half4X, half4Y, 0, 0), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[3] = new Hexadecatree(currMin + new BBVector4(half4X, 0, half4Z, 0), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[4] = new Hexadecatree(currMin + new BBVector4(half4X, 0, 0, half4W), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[5] = new Hexadecatree(currMin + new BBVector4(half4X, half4Y, half4Z, 0), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[6] = new Hexadecatree(currMin + new BBVector4(half4X, half4Y, 0, half4W), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[7] = new Hexadecatree(currMin + new BBVector4(half4X, 0, half4Z, half4W), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[8] = new Hexadecatree(currMin + new BBVector4(half4X, half4Y, half4Z, half4W), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[9] = new Hexadecatree(currMin + new BBVector4(0, half4Y, 0, 0), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[10] = new Hexadecatree(currMin + new BBVector4(0, 0, half4Z, 0), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[11] = new Hexadecatree(currMin + new BBVector4(0, 0, 0, half4W), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[12] = new Hexadecatree(currMin + new BBVector4(0, half4Y, half4Z, 0), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[13] = new Hexadecatree(currMin + new BBVector4(0, half4Y, 0, half4W), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[14] = new Hexadecatree(currMin + new BBVector4(0, 0, half4Z, half4W), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
            this.nodes[15] = new Hexadecatree(currMin + new BBVector4(0, half4Y, half4Z, half4W), halfDiameter, currDepth, this.EpsilonDistance, this.epsilonNormal);
        }

        private void ConvertToGroup()
        {
            List<PolyFace> items = this.items;
            this.items = null;//release it's memory
            // The type changes to Group before the reinserts so each Insert takes the group branch
            // instead of appending to the leaf list again.
            this.nodeType = NodeType.Group;
            foreach (PolyFace item in items)
            {
                Insert(item);
            }
        }
        #endregion

        #region Debug

        public override string ToString()
        {
            string str = "Hexadecatree - " + this.nodeType;
            if (this.nodeType == NodeType.Leaf)
            {
                str = str + " [" + (this.items != null ? this.items.Count : 0) + "] ";
            }
            str = str + this.max + " < " + this.min;
            return str;
        }
        #endregion
    }
}
