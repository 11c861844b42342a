/*
 * A 2D double vector that also serves as its own triangulation vertex through the explicit
 * Position property. It carries two equality notions: ==, Equals(object) and GetHashCode compare
 * components exactly, while Comparer and the static Equals(BBVector2, BBVector2) use
 * FloatUtil.Equals tolerance. The static helpers give segment crossing, signed and squared
 * distance to a line, and component-wise bounds, with LinesCross relying on Bounded for its
 * segment limits.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX
{
    using Meshing;

    public struct BBVector2 : ITriangulationVertex
    {
        public static BBVector2Comparer Comparer = new BBVector2Comparer();

        public class BBVector2Comparer : EqualityComparer<BBVector2>
        {
            public override bool Equals( BBVector2 x, BBVector2 y )
            {
                return FloatUtil.Equals( x.X, y.X ) && ( FloatUtil.Equals( x.Y, y.Y ) );
            }

            public override int GetHashCode( BBVector2 obj )
            {
                // Tolerant equality is not transitive, so no grid snapping can give equal values
                // equal hashes. A constant hash keeps hashed collections consistent with Equals.
                return 0;
            }
        }

        /// <summary>
        /// Returns a copy of this value, since the vector is its own vertex position.
        /// </summary>
        BBVector2 ITriangulationVertex.Position
        {
            get
            {
                return this;
            }
        }

        #region Operators

        public static BBVector2 operator +( BBVector2 p1, BBVector2 p2 )
        {
            return new BBVector2( p1.X + p2.X, p1.Y + p2.Y );
        }

        public static BBVector2 operator -( BBVector2 p1, BBVector2 p2 )
        {
            return new BBVector2( p1.X - p2.X, p1.Y - p2.Y );
        }

        public static BBVector2 operator *( BBVector2 p1, double scale )
        {
            return new BBVector2( p1.X * scale, p1.Y * scale );
        }

        public static BBVector2 operator /( BBVector2 pair, double scale )
        {
            return new BBVector2( pair.X / scale, pair.Y / scale );
        }

        public static BBVector2 operator -( BBVector2 p )
        {
            return new BBVector2( -p.X, -p.Y );
        }

        public static bool operator ==( BBVector2 p1, BBVector2 p2 )
        {
            return ( p1.X == p2.X )
                && ( p1.Y == p2.Y );
        }

        public static bool operator !=( BBVector2 p1, BBVector2 p2 )
        {
            return !( p1 == p2 );
        }

        public override bool Equals( Object obj )
        {
            if ( !( obj is BBVector2 ) )
            {
                return false;
            }

            var oOther = (BBVector2)obj;
            return ( this == oOther );
        }

        /// <summary>
        /// The hash is 2X² + XY truncated to Int32, so exactly equal vectors under == hash alike; X
        /// = 1, Y = 2 gives 4.
        /// </summary>
        public override Int32 GetHashCode()
        {
            // For better speed in Dictionary
            return (Int32)( ( X * X ) + ( X * ( X + Y ) ) );
        }

        #endregion

        public Double X;
        public Double Y;

        #region Functions
        
        public BBVector2( Double pU, Double pV )
        {
            this.X = pU;
            this.Y = pV;
        }

        public Double LengthSquared()
        {
            return ( this.X * this.X + this.Y * this.Y );
        }

        public Double Length()
        {
            return Math.Sqrt( this.LengthSquared() );
        }

        /// <summary>
        /// There is no zero guard, so a zero vector becomes NaN in both components, unlike
        /// BBVector3.Normalize.
        /// </summary>
        public void Normalize()
        {
            double tLength = this.Length();
            this.X /= tLength;
            this.Y /= tLength;
        }

        public static Double Dot( BBVector2 p1, BBVector2 p2 )
        {
            return p1.X * p2.X + p1.Y * p2.Y;
        }

        /// <summary>
        /// Z component of the 3D cross product, positive when p2 turns counterclockwise from p1;
        /// (1,0) and (0,1) give 1.
        /// </summary>
        public static Double Cross( BBVector2 p1, BBVector2 p2 )
        {
            return p1.X * p2.Y - p1.Y * p2.X;
        }

        public override String ToString()
        {            
            return "X:" + X + " Y:" + Y;
        }

        public static BBVector2 Zero
        {
            get
            {
                return new BBVector2( 0, 0 );
            }
        }

        /// <summary>
        /// Double.MinValue is the most negative finite double, so this works as a seed for running
        /// maximums, as MaxValue does for minimums.
        /// </summary>
        public static BBVector2 MinValue
        {
            get
            {
                return new BBVector2( Double.MinValue, Double.MinValue );
            }
        }

        public static BBVector2 MaxValue
        {
            get
            {
                return new BBVector2( Double.MaxValue, Double.MaxValue );
            }
        }

        /// <summary>
        /// Segment form that always applies the bounding check.
        /// </summary>
        public static bool LinesCross( BBVector2 pA, BBVector2 pB, BBVector2 pC, BBVector2 pD, out BBVector2 pCrossing )
        {
            return LinesCross( pA, pB, pC, pD, true, out pCrossing );
        }

        /// <summary>
        /// Shared endpoints are matched with exact == and returned before any arithmetic. Otherwise
        /// each segment becomes the line a*x + b*y = c and the pair is solved by Cramer's rule;
        /// parallel or collinear lines give a zero determinant and return false with pCrossing at
        /// Zero. With pCheckBounding the crossing must lie within both segments' X and Y ranges.
        /// Example: (0,0)-(2,2) against (0,2)-(2,0) has determinant -8 and crosses at (1,1).
        /// </summary>
        public static Boolean LinesCross( BBVector2 pA, BBVector2 pB, BBVector2 pC, BBVector2 pD, Boolean pCheckBounding, out BBVector2 pCrossing )
        {
            if ( pA == pC || pA == pD )
            {
                pCrossing = pA;
                return true;
            }

            if ( pB == pC || pB == pD )
            {
                pCrossing = pB;
                return true;
            }

            pCrossing = BBVector2.Zero;

            Double dA1 = pB.Y - pA.Y;
            Double dB1 = pD.Y - pC.Y;

            Double dA2 = pA.X - pB.X;
            Double dB2 = pC.X - pD.X;

            Double dC1 = ( dA1 * pA.X ) + ( dA2 * pA.Y );
            Double dC2 = ( dB1 * pC.X ) + ( dB2 * pC.Y );

            Double tDenom = ( dA1 * dB2 ) - ( dB1 * dA2 );

            if ( tDenom == 0 )
            {
                return false;
            }

            Double dX = ( dB2 * dC1 - dA2 * dC2 ) / tDenom;
            Double dY = ( dA1 * dC2 - dB1 * dC1 ) / tDenom;

            if ( !pCheckBounding || ( Bounded( pA.X, pB.X, dX ) && Bounded( pC.X, pD.X, dX ) && Bounded( pA.Y, pB.Y, dY ) && Bounded( pC.Y, pD.Y, dY )) )
            {
                pCrossing = new BBVector2( dX, dY );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Signed perpendicular distance to the infinite line through the two points, Cross(end -
        /// start, start - point) / |end - start|. Line (0,0)-(2,0) with point (1,3) gives -6 / 2 =
        /// -3, so points to the left of the direction of travel come out negative.
        /// </summary>
        public static Double DistanceToLine( BBVector2 pLineStart, BBVector2 pLineEnd, BBVector2 pPoint )
        {
            return BBVector2.Cross( pLineEnd - pLineStart, pLineStart - pPoint ) / ( pLineEnd - pLineStart ).Length();
        }

        /// <summary>
        /// Square of DistanceToLine, computed without a square root, so the sign drops out; the
        /// same example gives 36 / 4 = 9.
        /// </summary>
        public static Double DistanceSquaredToLine( BBVector2 pLineStart, BBVector2 pLineEnd, BBVector2 pPoint )
        {
            var tVal = BBVector2.Cross( pLineEnd - pLineStart, pLineStart - pPoint );
            return ( tVal * tVal ) / ( pLineEnd - pLineStart ).LengthSquared();
        }
        
        /// <summary>
        /// True when p lies between b1 and b2 in either order, with the ends matched by
        /// FloatUtil.Equals; b1 = 2, b2 = 0, p = 1 passes through the second clause.
        /// </summary>
        public static Boolean Bounded( Double b1, Double b2, Double p )
        {
            // Funky 2d polygon point comparision
            var tEq1 = FloatUtil.Equals( p, b1 );
            var tEq2 = FloatUtil.Equals( p, b2 );

            // between bounds or on segment
            return ( ( ( p > b1 ) || tEq1 ) && ( ( p < b2 ) || tEq2 ) ) ||
                   ( ( ( p > b2 ) || tEq2 ) && ( ( p < b1 ) || tEq1 ) );
        }

        public static BBVector2 Minimize( BBVector2 a, BBVector2 b )
        {
            return new BBVector2( Math.Min( a.X, b.X ), Math.Min( a.Y, b.Y ) );
        }

        public static BBVector2 Maximize( BBVector2 a, BBVector2 b )
        {
            return new BBVector2( Math.Max( a.X, b.X ), Math.Max( a.Y, b.Y ) );
        }

        /// <summary>
        /// Tolerant comparison through Comparer, so it can return true where == returns false.
        /// </summary>
        public static Boolean Equals( BBVector2 a, BBVector2 b )
        {
            return Comparer.Equals( a, b );
        }
        #endregion
    }
}
