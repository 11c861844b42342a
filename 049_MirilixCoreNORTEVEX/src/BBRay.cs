/*
 * A ray is an origin plus an unnormalized direction, and points on it are Origin + Direction * t,
 * so every t these methods return is in multiples of the direction's length. The constructor
 * caches the reciprocal direction and per-axis sign flags once, and both box tests use those
 * caches for their slab intervals instead of dividing on each call. The triangle test chains the
 * plane test, GetPointAt and a 2D barycentric solve.
 */
using System;

namespace Mirilix.Core.NORTEVEX
{
    public class BBRay
    {
        public BBVector3 Origin { get; protected set; }
        public BBVector3 Direction { get; protected set; }

        /// <summary>
        /// The direction is pEnd - pStart, not normalized, so t = 1 lands exactly on pEnd and t =
        /// 0.5 on the midpoint.
        /// </summary>
        public static BBRay FromPoints( BBVector3 pStart, BBVector3 pEnd )
        {
            return new BBRay( pStart, pEnd - pStart );
        }

        /// <summary>
        /// Reciprocal of Direction, computed once; a zero component gives an infinite reciprocal
        /// under IEEE division rather than an exception, so that axis's slab times come out as
        /// infinities.
        /// </summary>
        private BBVector3 m_oInvDirection;

        /// <summary>
        /// Each flag is 1 when the matching reciprocal is negative and 0 otherwise; the box tests
        /// use flag and 1 - flag as corner indices, so the near plane on each axis is read first
        /// and tMin and tMax never need swapping.
        /// </summary>
        private Int32 m_iSignX;
        private Int32 m_iSignY;
        private Int32 m_iSignZ;

        public BBRay( BBVector3 pPosition, BBVector3 pDirection )
        {
            this.Origin     = pPosition;
            this.Direction  = pDirection;

            m_oInvDirection = new BBVector3(
                1 / Direction.X,
                1 / Direction.Y,
                1 / Direction.Z );

            m_iSignX = ( m_oInvDirection.X < 0 ) ? 1 : 0;
            m_iSignY = ( m_oInvDirection.Y < 0 ) ? 1 : 0;
            m_iSignZ = ( m_oInvDirection.Z < 0 ) ? 1 : 0;
        }

        /// <summary>
        /// Returns the t of the point on the ray's line closest to pPoint, Dot(pPoint - Origin,
        /// Direction) / |Direction|^2, unclamped, so points behind the origin give negative t; a
        /// zero direction returns 0. Origin (0,0,0), Direction (2,0,0) and pPoint (4,3,0) give 8 /
        /// 4 = 2, the point (4,0,0).
        /// </summary>
        public double GetProjectedParameterValue( BBVector3 pPoint )
        {
            double dSquaredLength = Direction.LengthSquared();
            if ( dSquaredLength == 0.0 )
            {
                return 0.0;
            }

            double dDot = -BBVector3.Dot( Origin - pPoint, Direction );
            return dDot / dSquaredLength;
        }

        /// <summary>
        /// Distance to the infinite line, |Direction x (Origin - pPoint)| / |Direction|; with the
        /// example above the cross product is (0,0,-6), giving 6 / 2 = 3.
        /// </summary>
        public double PerpendicularDistance( BBVector3 pPoint )
        {
            return ( BBVector3.Cross( Direction, Origin - pPoint ).Length() / Direction.Length() );
        }

        public double PerpendicularDistance( BBVector3 pPoint, out Double pT )
        {
            pT = GetProjectedParameterValue( pPoint );
            return ( BBVector3.Cross( Direction, Origin - pPoint ).Length() / Direction.Length() );
        }

        public BBVector3 GetPointAt( double pT )
        {
            return Origin + this.Direction * pT;
        }

        /// <summary>
        /// Solves Dot(Origin + t*Direction - PointOnPlane, Normal) = 0 for t and reports a hit only
        /// for t &gt; 0, so a plane at or behind the origin is a miss while pT still holds the
        /// computed value. Origin (0,0,0), Direction (0,0,1) and a plane through (0,0,5) with
        /// normal (0,0,1) give t = 5.
        /// </summary>
        public bool Intersect( BBPlane pPlane, out double pT )
        {
            pT = BBVector3.Dot( pPlane.PointOnPlane - Origin, pPlane.Normal ) / BBVector3.Dot( Direction, pPlane.Normal );
            return ( pT > 0 );
        }

        // From Smits, Graphics Gems
        public bool Intersect( BBBoundingBox pBoundingBox, double pT0, double pT1 )
        {
            // Each axis gives the t interval between its two slab planes, and tXMin/tXMax then
            // hold the running overlap, narrowed by Y and then Z, with an empty overlap returning
            // false early. The final check accepts any overlap with (pT0, pT1). For Origin
            // (0,0,0), Direction (1,1,1) and a box from (1,1,1) to (2,2,2), every axis gives [1,
            // 2], so pT0 = 0 and pT1 = 10 is a hit.
            double tXMin = ( pBoundingBox[m_iSignX].X - Origin.X ) * m_oInvDirection.X;
            double tXMax = ( pBoundingBox[1 - m_iSignX].X - Origin.X ) * m_oInvDirection.X;
            double tYMin = ( pBoundingBox[m_iSignY].Y - Origin.Y ) * m_oInvDirection.Y;
            double tYMax = ( pBoundingBox[1 - m_iSignY].Y - Origin.Y ) * m_oInvDirection.Y;

            if ( ( tXMin > tYMax ) || ( tYMin > tXMax ) )
            {
                return false;
            }

            if ( tYMin > tXMin )
            {
                tXMin = tYMin;
            }

            if ( tYMax < tXMax )
            {
                tXMax = tYMax;
            }

            double tZMin = ( pBoundingBox[m_iSignZ].Z - Origin.Z ) * m_oInvDirection.Z;
            double tZMax = ( pBoundingBox[1 - m_iSignZ].Z - Origin.Z ) * m_oInvDirection.Z;

            if ( ( tXMin > tZMax ) || ( tZMin > tXMax ) )
            {
                return false;
            }

            if ( tZMin > tXMin )
            {
                tXMin = tZMin;
            }

            if ( tZMax < tXMax )
            {
                tXMax = tZMax;
            }

            return ( tXMin < pT1 ) && ( tXMax > pT0 );
        }

        public bool Intersect( BBBoundingBox pBoundingBox, out Double pDistance )
        {
            // An origin inside the box counts as a hit at distance 0, before any slab math.
            if ( pBoundingBox.Contains( Origin ) )
            {
                pDistance = 0;
                return true;
            }

            pDistance = double.MaxValue;

            double tXMin = ( pBoundingBox[m_iSignX].X        - Origin.X ) * m_oInvDirection.X;
            double tXMax = ( pBoundingBox[1 - m_iSignX].X    - Origin.X ) * m_oInvDirection.X;
            double tYMin = ( pBoundingBox[m_iSignY].Y        - Origin.Y ) * m_oInvDirection.Y;
            double tYMax = ( pBoundingBox[1 - m_iSignY].Y    - Origin.Y ) * m_oInvDirection.Y;

            if ( ( tXMin > tYMax ) || ( tYMin > tXMax ) )
            {
                return false;
            }

            if ( tYMin > tXMin )
            {
                tXMin = tYMin;
            }

            if ( tYMax < tXMax )
            {
                tXMax = tYMax;
            }

            double tZMin = ( pBoundingBox[m_iSignZ].Z        - Origin.Z ) * m_oInvDirection.Z;
            double tZMax = ( pBoundingBox[1 - m_iSignZ].Z    - Origin.Z ) * m_oInvDirection.Z;

            if ( ( tXMin > tZMax ) || ( tZMin > tXMax ) )
            {
                return false;
            }

            if ( tZMin > tXMin )
            {
                tXMin = tZMin;
            }

            if ( tZMax < tXMax )
            {
                tXMax = tZMax;
            }

            // This is the entry t of the overlapped interval, and it equals Euclidean distance
            // only when Direction has unit length.
            pDistance = ( tXMin > 0 ) ? tXMin : double.MaxValue;

            // When the whole box lies behind the origin, tXMin is negative and the result is
            // false, and pDistance stays at double.MaxValue.
            return ( tXMin > 0 );
        }
        
        public bool Intersect( BBVector3 p1, BBVector3 p2, BBVector3 p3, out Double pDistance )
        {
            // The plane hit's t becomes pDistance and stays there even when the barycentric checks
            // below reject the point.
            var oPlane = new BBPlane( p1,  p2,  p3 );
            
            if ( Intersect( oPlane, out pDistance ) )
            {
                var oP = GetPointAt( pDistance );

                // find the axis where the normal has the largest projection
                var dA = Math.Abs( oPlane.Normal.X );
                var dB = Math.Abs( oPlane.Normal.Y );
                var dC = Math.Abs( oPlane.Normal.Z );

                double dU0, dU1, dU2;
                double dV0, dV1, dV2;

                var oE1 = p2 - p1;
                var oE2 = p3 - p1;
                var oD  = oP - p1;

                // The triangle is projected onto the two axes other than the dominant normal axis.
                // When |X| and |Y| are equal and exceed |Z|, the later branch drops Y.
                if ( dA > dB )
                {
                    if ( dA > dC )
                    {
                        dU1 = oE2.Y;
                        dV1 = oE2.Z;
                        dU2 = oE1.Y;
                        dV2 = oE1.Z;
                        dU0 = oD.Y;
                        dV0 = oD.Z;
                    }
                    else
                    {
                        dU1 = oE2.X;
                        dV1 = oE2.Y;
                        dU2 = oE1.X;
                        dV2 = oE1.Y;
                        dU0 = oD.X;
                        dV0 = oD.Y;
                    }
                }
                else
                {
                    if ( dB > dC )
                    {
                        dU1 = oE2.Z;
                        dV1 = oE2.X;
                        dU2 = oE1.Z;
                        dV2 = oE1.X;
                        dU0 = oD.Z;
                        dV0 = oD.X;
                    }
                    else
                    {
                        dU1 = oE2.X;
                        dV1 = oE2.Y;
                        dU2 = oE1.X;
                        dV2 = oE1.Y;
                        dU0 = oD.X;
                        dV0 = oD.Y;
                    }                    
                }

                // Cramer's rule on oD = dT * oE1 + dB0 * oE2 in the projected plane, where dT
                // weights p2 - p1 and dB0 weights p3 - p1. For p1 (0,0,0), p2 (1,0,0), p3 (0,1,0)
                // and a ray from (0.25,0.25,1) along (0,0,-1), t = 1, the determinant is -1 and
                // both weights are 0.25.
                var dDet = ( dU1 * dV2 - dV1 * dU2 );

                var dT = ( dU1 * dV0 - dV1 * dU0 ) / dDet;
                var dB0 = ( dU0 * dV2 - dV0 * dU2 ) / dDet;

                if ( dT < 0.0 )
                {
                    return false;
                }

                if ( dB0 < 0.0 )
                {
                    return false;
                }

                // Inside means both weights are non-negative and their sum is at most 1, so edges
                // and vertices count as hits.
                if ( ( 1.0 - ( dT + dB0 ) ) < 0.0 )
                {
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
