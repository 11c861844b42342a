using System;

namespace Mirilix.NORTEVEX
{
    /// <summary>
    /// Provides an infinite ray in 3D space defined by a position and a direction.
    /// </summary>
    public class BBRay
    {
        #region Members & Properties

        /// <summary>
        /// Direction is not normalised, so every parameter t along the ray is measured in units of
        /// Direction's length.
        /// </summary>
        public BBVector3 Origin { get; protected set; }
        public BBVector3 Direction { get; protected set; }

        /// <summary>
        /// Component-wise inverse of the direction vector
        /// </summary>
        BBVector3 _invDirection;
        /// <summary>
        /// Sign bits for each of the 3 axis's direction value
        /// </summary>
        /// <value>The sign bit</value>
        int _signbit0, _signbit1, _signbit2;

        #endregion


        #region Public Methods
        /// <summary>
        /// Since the direction is pEnd - pStart, t = 0 is pStart and t = 1 is pEnd.
        /// </summary>
        public static BBRay FromPoints(BBVector3 pStart, BBVector3 pEnd)
        {
            return new BBRay(pStart, (pEnd - pStart));
        }

        /// <summary>
        /// Creates a new instance of BBRay class.
        /// </summary>
        /// <param name="pPosition">Position in space from where the ray starts.</param>
        /// <param name="pDirection">Direction in space to where the ray goes.</param>
        public BBRay(BBVector3 pPosition, BBVector3 pDirection)
        {
            Origin = pPosition;
            Direction = pDirection;

            // A zero direction component gives an infinite inverse; the slab tests rely on IEEE
            // infinity to treat that axis as parallel.
            _invDirection = new BBVector3(1.0 / Direction.X, 1.0 / Direction.Y, 1.0 / Direction.Z);
            // Each sign bit picks which box corner is the near slab on that axis, so the box
            // indexer must return the minimum for 0 and the maximum for 1.
            _signbit0 = _invDirection.X < 0.0 ? 1 : 0;
            _signbit1 = _invDirection.Y < 0.0 ? 1 : 0;
            _signbit2 = _invDirection.Z < 0.0 ? 1 : 0;
        }

        /// <summary>
        /// Performs the projection of a point on the infinite ray.
        /// </summary>
        /// <param name="pPoint">Point to be projected on the ray.</param>
        /// <returns>Returns the distance along the vector to the point</returns>
        public double GetProjectedParameterValue(BBVector3 pPoint)
        {
            // Dividing by the squared length makes the result a parameter t rather than a
            // distance; for Direction (2,0,0) and a point 4 units ahead, t is 2.
            double directionDotDirection = Direction.LengthSquared();
            if (directionDotDirection == 0.0)
            {
                // The point is the original of the ray.
                return 0;
            }

            // The following equations where solved over T through grouping constants:
            // PointX =   OriginX + T * DirectionX;
            // PointY =   OriginY + T * DirectionY;
            // PointZ =   OriginZ + T * DirectionZ;

            return -BBVector3.Dot((Origin - pPoint), Direction) / directionDotDirection;
        }

        /// <summary>
        /// Returns the distance of a point from the ray.
        /// </summary>
        /// <param name="pPoint">The point to calculate the distance of.</param>
        /// <returns>Distance value</returns>
        public double PerpendicularDistance(BBVector3 pPoint)
        {
            // The cross product's length equals the distance times the direction's length, which
            // the division removes; a zero direction divides by zero.
            var dist = BBVector3.Cross(Direction, (Origin - pPoint));
            return dist.Length() / Direction.Length();
        }

        /// <summary>
        /// Returns the distance of a point from the ray.
        /// </summary>
        /// <param name="pPoint">The point to calculate the distance of.</param>
        /// <param name="pT">Distance along the ray to the closest point</param>
        /// <returns>Distance value</returns>
        public double PerpendicularDistance(BBVector3 pPoint, out double pT)
        {
            pT = GetProjectedParameterValue(pPoint);
            var dist = BBVector3.Cross(Direction, (Origin - pPoint));
            return dist.Length() / Direction.Length();
        }

        public BBVector3 GetPointAt(double pT)
        {
            return Origin + (Direction * pT);
        }


        /// <summary>
        /// Checks whether the ray intersects with a given plane.
        /// </summary>
        /// <param name="pPlane">Plane to intersect with.</param>
        /// <param name="pT">Returns the distance along the ray between the origin and the intersection point</param>
        /// <returns><c>true</c> if ray intersects plane; otherwise,<c>false</c>.</returns>
        public bool Intersect(BBPlane pPlane, out double pT)
        {
            // A ray parallel to the plane divides by zero, giving an infinite or NaN pT that fails
            // the greater-than-zero test except when it is positive infinity.
            pT = BBVector3.Dot((pPlane.PointOnPlane - Origin), pPlane.Normal) / BBVector3.Dot(Direction, pPlane.Normal);
            // Hits at or behind the origin are rejected.
            return pT > 0.0 ? true : false;
        }


        /// <summary>
        /// Checks whether the ray intersects a given BBBoundingBox.
        /// </summary>
        /// <param name="pBoundingBox">BBBoundingBox that should be intersected.</param>
        /// <param name="pT0">Minimum distance for an intersection</param>
        /// <param name="pT1">Maximum distance for an intersection</param>
        /// <returns><c>true</c> if ray intersects BoundingBox; otherwise,<c>false</c>.</returns>
        public bool Intersect(BBBoundingBox pBoundingBox, double pT0, double pT1)
        {
            // Method as advised by Kay\Kajiya
            double txmin = (pBoundingBox[_signbit0].X - Origin.X) * _invDirection.X;
            double txmax = (pBoundingBox[1 - _signbit0].X - Origin.X) * _invDirection.X;
            double tymin = (pBoundingBox[_signbit1].Y - Origin.Y) * _invDirection.Y;
            double tymax = (pBoundingBox[1 - _signbit1].Y - Origin.Y) * _invDirection.Y;

            // The slab intervals on X and Y do not overlap, so the ray misses the box.
            if ((txmin > tymax) || (tymin > txmax))
            {
                return false;
            }

            // The running interval narrows to the overlap of all slabs seen so far.
            if (tymin > txmin)
            {
                txmin = tymin;
            }

            if (tymax < txmax)
            {
                txmax = tymax;
            }

            double tzmin = (pBoundingBox[_signbit2].Z - Origin.Z) * _invDirection.Z;
            double tzmax = (pBoundingBox[1 - _signbit2].Z - Origin.Z) * _invDirection.Z;

            if ((txmin > tzmax) || (tzmin > txmax))
            {
                return false;
            }

            if (tzmin > txmin)
            {
                txmin = tzmin;
            }

            if (tzmax < txmax)
            {
                txmax = tzmax;
            }

            // A hit needs the box interval to overlap the open range between pT0 and pT1.
            return ((txmin < pT1) && (txmax > pT0));
        }

        public bool Intersect(BBBoundingBox pBoundingBox, out double pDistance)
        {
            // An origin inside the box reports distance 0, before any slab test.
            if (pBoundingBox.Contains(Origin))
            {
                pDistance = 0;
                return true;
            }
            else
            {
                // The maximum value marks a miss to callers that read pDistance on a false result.
                pDistance = Double.MaxValue;
            }

            // Method as advised by Kay\Kajiya
            double txmin = (pBoundingBox[_signbit0].X - Origin.X) * _invDirection.X;
            double txmax = (pBoundingBox[1 - _signbit0].X - Origin.X) * _invDirection.X;
            double tymin = (pBoundingBox[_signbit1].Y - Origin.Y) * _invDirection.Y;
            double tymax = (pBoundingBox[1 - _signbit1].Y - Origin.Y) * _invDirection.Y;

            if ((txmin > tymax) || (tymin > txmax))
            {
                return false;
            }

            if (tymin > txmin)
            {
                txmin = tymin;
            }

            if (tymax < txmax)
            {
                txmax = tymax;
            }

            double tzmin = (pBoundingBox[_signbit2].Z - Origin.Z) * _invDirection.Z;
            double tzmax = (pBoundingBox[1 - _signbit2].Z - Origin.Z) * _invDirection.Z;

            if ((txmin > tzmax) || (tzmin > txmax))
            {
                return false;
            }

            if (tzmin > txmin)
            {
                txmin = tzmin;
            }

            if (tzmax < txmax)
            {
                txmax = tzmax;
            }

            // pDistance is the entry parameter in units of Direction's length, not a Euclidean
            // distance unless Direction is unit length.
            pDistance = (txmin > 0) ? txmin : Double.MaxValue;

            return txmin > 0;
        }


        /// <summary>
        /// Checks whether the ray intersects the triangle given by three points.
        /// </summary>
        /// <param name="p1">First point to test for intersection with.</param>
        /// <param name="p2">Second point to test for intersection with.</param>
        /// <param name="p3">Third point to test for intersection with.</param>
        /// <param name="pDistance">Distance along the Ray of the point of intersection if any</param>
        /// <returns><c>true</c> if ray intersects the triangle; otherwise,<c>false</c>.</returns>
        public bool Intersect(BBVector3 p1, BBVector3 p2, BBVector3 p3, out double pDistance)
        {
            BBPlane plane = new BBPlane(p1, p2, p3);
            if (Intersect(plane, out pDistance))
            {
                // The hit point is projected onto the plane of the two axes where the normal is
                // smallest, which keeps the 2D triangle as large as possible and the determinant
                // well away from zero.
                BBVector3 p = GetPointAt(pDistance);
                double dir1 = Math.Abs(plane.Normal.X);
                double dir2 = Math.Abs(plane.Normal.Y);
                double dir3 = Math.Abs(plane.Normal.Z);
                double c1, c2, c3, c4, s1, s2, s3, s4;
                BBVector3 u = p2 - p1;
                BBVector3 v = p3 - p1;
                BBVector3 vp = p - p1;
                if (dir1 > dir2)
                {
                    if (dir1 > dir3)
                    {
                        c1 = v.Y; c2 = v.Z; c3 = u.Y; c4 = u.Z;
                        s1 = vp.Y; s2 = vp.Z;
                    }
                    else
                    {
                        c1 = v.X; c2 = v.Y; c3 = u.X; c4 = u.Y;
                        s1 = vp.X; s2 = vp.Y;
                    }
                }
                else if (dir2 > dir3)
                {
                    c1 = v.Z; c2 = v.X; c3 = u.Z; c4 = u.X;
                    s1 = vp.Z; s2 = vp.X;
                }
                else
                {
                    c1 = v.X; c2 = v.Y; c3 = u.X; c4 = u.Y;
                    s1 = vp.X; s2 = vp.Y;
                }
                // Gamma and beta are the barycentric weights of p along v and u; the point is
                // inside only when both and their remainder are non-negative, so edge points count
                // as hits.
                double det = c1 * c4 - c2 * c3;
                double gamma = (c1 * s2 - c2 * s1) / det;
                double beta = (s1 * c4 - s2 * c3) / det;
                if (gamma < 0.0)
                {
                    return false;
                }
                if (beta < 0.0)
                {
                    return false;
                }
                if (1.0 - (gamma + beta) < 0.0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion
    }
}
