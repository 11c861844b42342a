/*
 * Models a plane as a unit normal and offset D, so a point p lies on it when Dot(Normal, p) + D =
 * 0, and DotCoordinate gives the signed distance. Every constructor normalizes the normal and
 * derives asq, a tolerance that grows with |D|. The on-plane, segment and box tests compare
 * against asq. Projection and Transform return new points or planes and leave this one unchanged.
 */
using System;

namespace Mirilix.Core.NORTEVEX
{
    public class BBPlane
    {
        private const double dMinimumAreaTolerance = 5e-06;
        private const double dSqMagToArea = 200000.0;

        public BBVector3 Normal;
        public double Distance;
        /// <summary>
        /// Holds max(5e-6, |D| / 200000). For D = 10 that is 5e-5; for D = 0.5 the floor of 5e-6
        /// applies. Every constructor must set it because the tests read it directly.
        /// </summary>
        private double asq;

        /// <summary>
        /// Gets a point on the plane.
        /// </summary>
        public BBVector3 PointOnPlane
        {
            get
            {
                // With a unit normal, Dot(N, -D·N) + D = -D + D = 0, so this point satisfies the
                // plane equation.
                return Normal * -Distance;
            }
        }

        /// <summary>
        /// Constructs a new plane with a normal and distance from a point.
        /// </summary>
        /// <param name="pNormal">Normal to the plane.</param>
        /// <param name="pDistance">Distance from the plane to a point.</param>
        public BBPlane(BBVector3 pNormal, double pDistance)
        {
            this.Normal = pNormal;
            this.Normal.Normalize();
            // Distance is stored as given and is not rescaled by the normal's original length.
            this.Distance = pDistance;

            this.asq = Math.Max(dMinimumAreaTolerance, Math.Abs(this.Distance) / dSqMagToArea);
        }

        public BBPlane(BBVector3 pPoint, BBVector3 pNormal)
        {
            this.Normal = pNormal;
            this.Normal.Normalize();
            // Setting D = -Dot(point, N) makes pPoint satisfy the plane equation.
            this.Distance = -BBVector3.Dot(pPoint, this.Normal);

            this.asq = Math.Max(dMinimumAreaTolerance, Math.Abs(this.Distance) / dSqMagToArea);
        }

        public BBPlane(BBVector3 pA, BBVector3 pB, BBVector3 pC) :
           this(pA, BBVector3.Cross(pB - pA, pC - pA))
        {
            // The chained constructor runs first. This body then overwrites Normal, Distance and
            // asq, using the average of the cross products taken at each vertex. For A=(0,0,0),
            // B=(1,0,0), C=(0,1,0) all three give (0,0,1), so Normal=(0,0,1) and D=0.
            this.Normal = BBVector3.Cross(pB - pA, pC - pA);
            this.Normal += BBVector3.Cross(pC - pB, pA - pB);
            this.Normal += BBVector3.Cross(pA - pC, pB - pC);
            this.Normal /= 3;
            this.Normal.Normalize();
            this.Distance = -BBVector3.Dot(pA, this.Normal);

            this.asq = Math.Max(dMinimumAreaTolerance, Math.Abs(this.Distance) / dSqMagToArea);
        }

        public BBPlane(double pX, double pY, double pZ, double pDistance)
        {
            this.Normal = new BBVector3(pX, pY, pZ);
            double mag = this.Normal.Length();
            // Dividing both the normal and D by the magnitude keeps the same solution set.
            // (0,0,2,4) becomes Normal (0,0,1), D 2.
            this.Distance = pDistance / mag;
            this.Normal /= mag;

            this.asq = Math.Max(dMinimumAreaTolerance, Math.Abs(this.Distance) / dSqMagToArea);
        }

        public BBVector4 Vector
        {
            get
            {
                return new BBVector4(Normal.X, Normal.Y, Normal.Z, Distance);
            }
        }

        public static BBPlane operator -(BBPlane pPlane)
        {
            // Negating both terms keeps the same points but swaps front and back. asq is unchanged
            // because |D| is the same.
            return new BBPlane(-pPlane.Normal, -pPlane.Distance);
        }

        public static bool Equals(BBPlane pPlaneA, BBPlane pPlaneB)
        {
            // Compares exactly, with no tolerance.
            return pPlaneA.Normal == pPlaneB.Normal && pPlaneA.Distance == pPlaneB.Distance;
        }

        /// <summary>
        /// Determines if a point is contained within the plane.
        /// </summary>
        /// <param name="pVector">3d point.</param>
        /// <returns>True if point is on plane; false otherwise.</returns>
        internal bool IsPointOnPlane(BBVector3 pVector)
        {
            return Math.Abs(DotCoordinate(this, pVector)) < this.asq;
        }

        internal bool IsPointOnPlane(BBVector3 pVector, double pTolerance)
        {
            return Math.Abs(DotCoordinate(this, pVector)) < pTolerance;
        }

        public static bool Intersects(BBPlane pPlane, BBVector3 pStart, BBVector3 pEnd, out BBVector3 pIntersectionPoint)
        {
            pIntersectionPoint = pStart;
            BBVector3 diff = pEnd - pStart;
            BBVector3 origin = pPlane.Normal * -pPlane.Distance;
            double dot = BBVector3.Dot(diff, pPlane.Normal);

            // dot is the segment's extent along the normal. Below asq the segment counts as
            // parallel, and pIntersectionPoint stays at pStart.
            if (Math.Abs(dot) < (double)pPlane.asq)
            {
                // Line colinear with plane, no intersection
                return false;
            }

            // t is the fraction along the segment. For the plane z=1 (N=(0,0,1), D=-1) and a
            // segment from the origin to (0,0,2): dot=2, t=0.5, point (0,0,1). The point is
            // written even when t lies outside [-asq, 1+asq].
            double t = BBVector3.Dot(origin - pStart, pPlane.Normal) / dot;

            pIntersectionPoint = pStart + diff * t;

            return ((t >= -pPlane.asq) && (t <= 1.0 + pPlane.asq));
        }

        public static PlaneIntersectionType Intersects(BBPlane pPlane, BBBoundingBox pBBox)
        {
            BBVector3 vmin = new BBVector3();
            BBVector3 vmax = new BBVector3();
            // X axis
            if (pPlane.Normal.X >= 0)
            {
                vmax.X = pBBox.Maximum.X;
                vmin.X = pBBox.Minimum.X;
            }
            else
            {
                vmax.X = pBBox.Minimum.X;
                vmin.X = pBBox.Maximum.X;
            }
            // Y axis
            if (pPlane.Normal.Y >= 0)
            {
                vmax.Y = pBBox.Maximum.Y;
                vmin.Y = pBBox.Minimum.Y;
            }
            else
            {
                vmax.Y = pBBox.Minimum.Y;
                vmin.Y = pBBox.Maximum.Y;
            }
            // Z Axis
            if (pPlane.Normal.Z >= 0)
            {
                vmax.Z = pBBox.Maximum.Z;
                vmin.Z = pBBox.Minimum.Z;
            }
            else
            {
                vmax.Z = pBBox.Minimum.Z;
                vmin.Z = pBBox.Maximum.Z;
            }

            double d1 = BBVector3.Dot(vmin, pPlane.Normal);
            // If even the nearest corner is more than asq in front, the whole box is in front.
            // Likewise, if the farthest corner is below -asq, the whole box is behind; otherwise
            // the box touches or straddles the plane.
            if (d1 + pPlane.Distance > pPlane.asq)
            {
                return PlaneIntersectionType.Front;
            }

            double d2 = BBVector3.Dot(vmax, pPlane.Normal);
            if (d2 + pPlane.Distance < -pPlane.asq)
            {
                return PlaneIntersectionType.Back;
            }

            return PlaneIntersectionType.Intersecting;
        }

        public static double DotCoordinate(BBPlane pPlane, BBVector3 pVector)
        {
            return BBVector3.Dot(pPlane.Normal, pVector) + pPlane.Distance;
        }

        public override string ToString()
        {
            return "N:" + this.Normal.ToString() + " D:" + this.Distance.ToString();
        }

        internal static bool ArePlanesParallel(BBPlane pA, BBPlane pB, out bool pSamePlane)
        {
            // Returns true only on exact equality with pB or with its negation. pSamePlane is true
            // only in the first case.
            pSamePlane = Equals(pA, pB);
            return pSamePlane || Equals(pA, -pB);
        }

        public BBVector3 ProjectOntoPlane(BBVector3 pPosition)
        {
            // For the plane z=1 and the point (3,4,5), the signed distance is 4, giving (3,4,1).
            return pPosition - Normal * DotCoordinate(this, pPosition);
        }

        public BBVector3 ProjectOntoPlaneAlong(BBVector3 pPosition, BBVector3 pDirection)
        {
            BBRay r = new BBRay(pPosition, pDirection);
            double t;

            // The bool from Intersect is not checked. The result uses whatever t it writes.
            r.Intersect(this, out t);
            return r.GetPointAt(t);
        }

        public static BBPlane Transform(BBPlane pPlane, BBMatrix44 pTransformation)
        {
            // The point and the normal are transformed separately. The point/normal constructor
            // then renormalizes the normal and recomputes D and asq.
            return new BBPlane(BBVector3.TransformCoordinate(pPlane.PointOnPlane, ref pTransformation),
                               BBVector3.TransformNormal(pPlane.Normal, ref pTransformation));
        }
    }
}
