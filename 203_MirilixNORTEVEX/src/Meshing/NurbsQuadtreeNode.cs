/*
 * Indexes adaptive surface samples by their 2D parameter in a quadtree, so callers can fetch the
 * samples near a point without scanning them all. Leaves hold points until they exceed POINTCOUNT
 * and then split into four quadrants. Both query methods skip children whose boxes lie outside the
 * query circle.
 */
using System.Collections.Generic;

using Mirilix.NORTEVEX.PRC.Types.Surface;

namespace Mirilix.NORTEVEX.Meshing
{
    internal class NurbsQuadtreeNode
    {

        /// <summary>
        /// EPSILON widens the midlines. A point within it of either midline goes into every child
        /// it touches, so one point can sit in up to four leaves, and the query results, being
        /// HashSets, hold it once.
        /// </summary>
        private static double EPSILON = 0.000001;
        private static int POINTCOUNT = 8;


        private HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> points;
        private NurbsQuadtreeNode[] children;

        private BBVector2 min, max, mid;

        private bool isLeaf;

        /// <summary>
        /// Child slots: TL and TR cover the upper half in Y, and BL and BR the lower half.
        /// </summary>
        private static int TL = 0, TR = 1, BL = 2, BR = 3;

        public NurbsQuadtreeNode(BBVector2 pMin, BBVector2 pMax)
        {
            min = pMin;
            max = pMax;
            mid = (pMin + pMax) / 2d;
            isLeaf = true;
            points = new HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint>();
            children = null;
        }

        public void AddPoint(AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint pPoint)
        {
            if (isLeaf)
            {
                points.Add(pPoint);

                // Moving the points into the children may split a child again if all of them fall
                // in one quadrant. A leaf whose half-size is within EPSILON on both axes no longer
                // splits, since its children would each receive every point.
                if (points.Count > POINTCOUNT &&
                    (mid.X - min.X > EPSILON || mid.Y - min.Y > EPSILON))
                {
                    // isLeaf is cleared before the points are re-added, so each recursive AddPoint
                    // call takes the routing branch into the new children instead of adding back
                    // to this node. points is then dropped, and this node keeps none.
                    isLeaf = false;
                    children = new NurbsQuadtreeNode[4];

                    children[TL] = new NurbsQuadtreeNode(new BBVector2(min.X, mid.Y), new BBVector2(mid.X, max.Y));
                    children[TR] = new NurbsQuadtreeNode(new BBVector2(mid.X, mid.Y), new BBVector2(max.X, max.Y));

                    children[BL] = new NurbsQuadtreeNode(new BBVector2(min.X, min.Y), new BBVector2(mid.X, mid.Y));
                    children[BR] = new NurbsQuadtreeNode(new BBVector2(mid.X, min.Y), new BBVector2(max.X, mid.Y));

                    foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint v in points)
                    {
                        AddPoint(v);
                    }

                    points = null;
                }
            }
            else
            {
                // A point outside the node's box is still routed to a quadrant, by comparison with
                // mid alone.
                if (pPoint.ParameterValue.X < mid.X + EPSILON)
                {
                    if (pPoint.ParameterValue.Y < mid.Y + EPSILON)
                        children[BL].AddPoint(pPoint);
                    if (pPoint.ParameterValue.Y > mid.Y - EPSILON)
                        children[TL].AddPoint(pPoint);
                }

                if (pPoint.ParameterValue.X > mid.X - EPSILON)
                {
                    if (pPoint.ParameterValue.Y < mid.Y + EPSILON)
                        children[BR].AddPoint(pPoint);
                    if (pPoint.ParameterValue.Y > mid.Y - EPSILON)
                        children[TR].AddPoint(pPoint);
                }
            }
        }

        /// <summary>
        /// Clamps the query to this node's box, which gives the box point nearest to it, and tests
        /// that distance strictly against the radius. A query inside the box passes for any
        /// positive radius, and radius 0 never passes.
        /// </summary>
        private bool IsQueryInRadius(BBVector2 pQuery, double radius)
        {
            BBVector2 clipped = pQuery;
            if (clipped.X < min.X)
            {
                clipped.X = min.X;
            }
            if (clipped.X > max.X)
            {
                clipped.X = max.X;
            }
            if (clipped.Y < min.Y)
            {
                clipped.Y = min.Y;
            }
            if (clipped.Y > max.Y)
            {
                clipped.Y = max.Y;
            }

            return (clipped - pQuery).LengthSquared() < radius * radius;
        }

        /// <summary>
        /// Coarse query: returns every point of each leaf whose box meets the circle, without
        /// checking point distances. A leaf returns its own internal set, so callers must not
        /// modify the result. If the root itself is a leaf, all its points are returned regardless
        /// of the radius.
        /// </summary>
        public HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> GetPointsFromBoxes(BBVector2 pQuery, double pRadius)
        {
            if (isLeaf)
            {
                return points;
            }

            HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> returnedSet = new HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint>();

            foreach (NurbsQuadtreeNode n in children)
            {
                if (n.IsQueryInRadius(pQuery, pRadius))
                {
                    HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> childSet = n.GetPointsFromBoxes(pQuery, pRadius);

                    foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint pnuv in childSet)
                    {
                        returnedSet.Add(pnuv);
                    }
                }
            }

            return returnedSet;
        }

        /// <summary>
        /// Exact query: it skips the same children as GetPointsFromBoxes, but leaves add only
        /// points strictly closer than pRadius, and the result is always a new set.
        /// </summary>
        public HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> GetPointsInRadius(BBVector2 pQuery, double pRadius)
        {
            HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> returnedSet = new HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint>();
            
            if (isLeaf)
            {
                foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint pnuv in points)
                {
                    BBVector2 diff = pnuv.ParameterValue - pQuery;
                    if (diff.LengthSquared() < pRadius * pRadius)
                    {
                        returnedSet.Add(pnuv);
                    }
                }
            }
            else
            {
                foreach (NurbsQuadtreeNode n in children)
                {
                    if (n.IsQueryInRadius(pQuery, pRadius))
                    {
                        HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> childSet = n.GetPointsInRadius(pQuery, pRadius);

                        foreach (AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint pnuv in childSet)
                        {
                            returnedSet.Add(pnuv);
                        }
                    }
                }
            }

            return returnedSet;
        }
    }
}
