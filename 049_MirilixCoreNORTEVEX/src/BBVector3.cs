/*
 * A 3D double vector with arithmetic, component-wise ordering and several equality notions: exact
 * ==, Equals(object) and GetHashCode; the FloatUtil-based Comparer behind the static Equals; a
 * Euclidean-distance ToleranceComparer; and relative or absolute per-component Compare. The angle
 * helpers measure signed angles about a reference normal, and VectorIsBetween sorts vectors by
 * those angles. The transform helpers multiply a row vector by a BBMatrix44, and Unproject chains
 * BBMatrix44.Invert with TransformCoordinate. PRCLength computes the length by Newton iteration
 * from an exponent-halved starting guess.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX
{
    public struct BBVector3
    {
        public class BBVector3Comparer : EqualityComparer<BBVector3>
        {
            public override bool Equals( BBVector3 x, BBVector3 y )
            {
                return ( FloatUtil.Equals( x.X, y.X ) &&
                         FloatUtil.Equals( x.Y, y.Y ) &&
                         FloatUtil.Equals( x.Z, y.Z ) );
            }

            /// <summary>
            /// Sums the hashes of the denoised components, so tolerantly equal vectors share a hash
            /// only when FloatUtil.Denoise maps their components to the same values; the sum also
            /// ignores component order, so (1,2,3) and (3,2,1) collide.
            /// </summary>
            public override int GetHashCode( BBVector3 obj )
            {
                return ( FloatUtil.Denoise( obj.X ).GetHashCode() +
                         FloatUtil.Denoise( obj.Y ).GetHashCode() +
                         FloatUtil.Denoise( obj.Z ).GetHashCode() );
            }
        }

        public static BBVector3Comparer Comparer = new BBVector3Comparer();


        public class BBVector3ToleranceComparer : EqualityComparer<BBVector3>
        {
            private Double m_dTolerance;

            public BBVector3ToleranceComparer( Double pTolerance )
            {
                m_dTolerance = pTolerance;
            }

            /// <summary>
            /// Equal when the Euclidean distance is strictly below the tolerance. This is a sphere
            /// test, unlike the per-component box of Compare with a tolerance.
            /// </summary>
            public override Boolean Equals( BBVector3 x, BBVector3 y )
            {
                return ( ( x - y ).Length() < m_dTolerance );
            }

            public override Int32 GetHashCode( BBVector3 obj )
            {
                return FloatUtil.Denoise( obj.X ).GetHashCode() + FloatUtil.Denoise( obj.Y ).GetHashCode()
                       + FloatUtil.Denoise( obj.Z ).GetHashCode();
            }
        }

        public Double X;

        public Double Y;

        public Double Z;

        #region statics

        public static BBVector3 Zero { get { return new BBVector3( 0, 0, 0 ); } }

        public static BBVector3 UnitX { get { return new BBVector3( 1, 0, 0 ); } }

        public static BBVector3 UnitY { get { return new BBVector3( 0, 1, 0 ); } }

        public static BBVector3 UnitZ { get { return new BBVector3( 0, 0, 1 ); } }

        public static BBVector3 MinValue { get { return new BBVector3( Double.MinValue, Double.MinValue, Double.MinValue ); } }

        public static BBVector3 MaxValue { get { return new BBVector3( Double.MaxValue, Double.MaxValue, Double.MaxValue ); } }
        #endregion

        /// <summary>
        /// Construct a new instance.
        /// </summary>
        public BBVector3( Double pX, Double pY, Double pZ )
        {
            this.X = pX;
            this.Y = pY;
            this.Z = pZ;
        }

        public BBVector3( BBVector3 U3DVector )
        {
            this.X = U3DVector.X;
            this.Y = U3DVector.Y;
            this.Z = U3DVector.Z;
        }

        public Double LengthSquared()
        {
            return ( this.X * this.X + this.Y * this.Y + this.Z * this.Z );
        }

        public Double Length()
        {
            return Math.Sqrt( this.LengthSquared() );
        }

        /// <summary>
        /// A zero-length vector is left unchanged instead of being divided by zero.
        /// </summary>
        public void Normalize()
        {
            Double dLength = this.Length();
            if ( dLength != 0 )
            {
                this.X /= dLength;
                this.Y /= dLength;
                this.Z /= dLength;
            }
        }

        /// <summary>
        /// Returns a unit copy; a zero vector comes back as zero because the divisor is replaced by
        /// 1.
        /// </summary>
        public BBVector3 Normalized()
        {
            Double dLength = this.Length();

            if ( dLength == 0 )
            {
                dLength = 1;
            }

            return new BBVector3( this.X / dLength, this.Y / dLength, this.Z / dLength );
        }

        public static BBVector3 Normalize( BBVector3 pVec )
        {
            return pVec.Normalized();
        }

        /// <summary>
        /// Takes acos of the normalized dot, giving an angle in [0, π], and makes it negative when
        /// Cross(oU, oV) points against pNormal. UnitX to UnitY about (0,0,1) gives π/2, and about
        /// (0,0,-1) gives -π/2. A zero input normalizes to zero, so its dot is 0 and the angle is
        /// π/2.
        /// </summary>
        public static Double AngleBetween( BBVector3 pA, BBVector3 pB, BBVector3 pNormal )
        {
            const double dEpsilon = Single.Epsilon;

            var oU = pA.Normalized();
            var oV = pB.Normalized();

            double dDot = BBVector3.Dot( oU, oV );
            double dAngle = Math.Acos( dDot );

            // Edge case, the dot product of oU and oV may be slightly over 1, which will make Acos return NaN
            if ( Double.IsNaN( dAngle ) )
            {
                // If dDot is over 1, then it is because oU and oV are really close to parallel.  Therefore, dAngle should be 0.
                if ( dDot > ( 1 ) )
                {
                    return 0;
                }

                return Math.PI;
            }

            // Single.Epsilon is the smallest positive float, so this threshold only spares dots
            // that are negative by less than about 1.4e-45.
            if ( BBVector3.Dot( BBVector3.Cross( oU, oV ), pNormal ) < -dEpsilon )
            {
                dAngle = -dAngle;
            }

            return dAngle;
        }

        /// <summary>
        /// Same angle mapped into [0, 2π) by replacing a clockwise angle θ with 2π - θ; UnitX to
        /// UnitY about (0,0,-1) gives 3π/2. VectorIsBetween sorts on this value.
        /// </summary>
        public static Double AngleBetween_Positive( BBVector3 pA, BBVector3 pB, BBVector3 pNormal )
        {
            const double dEpsilon  = Single.Epsilon;

            var oU     = pA.Normalized();
            var oV     = pB.Normalized();

            double dDot    = BBVector3.Dot( oU, oV );
            var dAngle = Math.Acos( dDot );

            // Edge case, the dot product of oU and oV may be slightly over 1, which will make Acos return NaN
            if ( Double.IsNaN( dAngle ) )
            {
                // If dDot is over 1, then it is because oU and oV are really close to parallel.  Therefore, dAngle should be 0.
                if ( dDot > ( 1 ) )
                {
                    return 0;
                }

                return Math.PI;
            }

            if ( BBVector3.Dot( BBVector3.Cross( oU, oV ), pNormal ) < -dEpsilon )
            {
                dAngle = ( Math.PI * 2 ) - dAngle;
            }

            return dAngle;
        }


        #region operators

        public static BBVector3 operator -( BBVector3 v )
        {
            return new BBVector3
            {
                X = -v.X,
                Y = -v.Y,
                Z = -v.Z
            };
        }

        public static BBVector3 operator *( BBVector3 v, Double s )
        {
            return new BBVector3
            {
                X = v.X * s,
                Y = v.Y * s,
                Z = v.Z * s
            };
        }

        public static BBVector3 operator *( Double s, BBVector3 v )
        {
            return new BBVector3
            {
                X = v.X * s,
                Y = v.Y * s,
                Z = v.Z * s
            };
        }

        public static BBVector3 operator /( BBVector3 v, Double s )
        {
            return new BBVector3
            {
                X = v.X / s,
                Y = v.Y / s,
                Z = v.Z / s
            };
        }

        public static BBVector3 operator +( BBVector3 v1, BBVector3 v2 )
        {
            return new BBVector3
            {
                X = v1.X + v2.X,
                Y = v1.Y + v2.Y,
                Z = v1.Z + v2.Z
            };
        }

        public static BBVector3 operator -( BBVector3 v1, BBVector3 v2 )
        {
            return new BBVector3
            {
                X = v1.X - v2.X,
                Y = v1.Y - v2.Y,
                Z = v1.Z - v2.Z
            };
        }

        /// <summary>
        /// The ordering operators require the relation on all three components, so they form only a
        /// partial order: (1,3,0) and (2,2,0) satisfy neither &lt; nor &gt;=.
        /// </summary>
        public static Boolean operator <( BBVector3 v1, BBVector3 v2 )
        {
            return v1.X < v2.X && v1.Y < v2.Y && v1.Z < v2.Z;
        }

        public static Boolean operator >( BBVector3 v1, BBVector3 v2 )
        {
            return v1.X > v2.X && v1.Y > v2.Y && v1.Z > v2.Z;
        }

        public static Boolean operator <=( BBVector3 v1, BBVector3 v2 )
        {
            return v1.X <= v2.X && v1.Y <= v2.Y && v1.Z <= v2.Z;
        }

        public static Boolean operator >=( BBVector3 v1, BBVector3 v2 )
        {
            return v1.X >= v2.X && v1.Y >= v2.Y && v1.Z >= v2.Z;
        }

        public static bool operator ==( BBVector3 v1, BBVector3 v2 )
        {
            return ( ( v1.X == v2.X ) &&
                     ( v1.Y == v2.Y ) &&
                     ( v1.Z == v2.Z ) );
        }

        public static bool operator !=( BBVector3 v1, BBVector3 v2 )
        {
            return !( v1 == v2 );
        }

        public override bool Equals( object obj )
        {
            if ( !( obj is BBVector3 ) )
            {
                return false;
            }

            // Only a boxed BBVector3 reaches this cast.
            var oOther = (BBVector3) obj;

            return ( this == oOther );
        }

        /// <summary>
        /// Weighted sum truncated to Int32; vectors equal under == get equal hashes.
        /// </summary>
        public override Int32 GetHashCode()
        {
            // For better speed in Dictionary
            return (Int32) ( X * 33937 + Y * 37397 + Z * 34183 );
        }
        #endregion

        public override String ToString()
        {
            return "<" + X + ", " + Y + ", " + Z + ">";
        }

        // From http://www.ugrad.math.ubc.ca/coursedoc/math101/notes/planes/cross.html
        public static BBVector3 Cross( BBVector3 a, BBVector3 b )
        {
            // Right-handed cross product: UnitX × UnitY gives UnitZ, and swapping the arguments
            // negates the result.
            return new BBVector3
            {
                X = a.Y * b.Z - a.Z * b.Y,
                Y = a.Z * b.X - a.X * b.Z,
                Z = a.X * b.Y - a.Y * b.X
            };
        }
        public static Double Dot( BBVector3 a, BBVector3 b )
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        /// <summary>
        /// Relative tolerance used by the two-argument Compare.
        /// </summary>
        private const Double DEPSILON = 1e-07;

        /// <summary>
        /// An exact match returns early. Otherwise each component must differ by strictly less than
        /// 1e-7 times the larger magnitude of the pair: X values 1000 and 1000.00005 differ by
        /// 5e-5, below the bound of about 1e-4, and pass.
        /// </summary>
        public static Boolean Compare( BBVector3 v0, BBVector3 v1 )
        {
            if ( v0 == v1 )
                return true;

            // Fuzzy

            if ( !( Math.Abs( v0.X - v1.X ) < Math.Max( Math.Abs( v0.X ), Math.Abs( v1.X ) ) * DEPSILON ) )
                return false;

            if ( !( Math.Abs( v0.Y - v1.Y ) < Math.Max( Math.Abs( v0.Y ), Math.Abs( v1.Y ) ) * DEPSILON ) )
                return false;

            if ( !( Math.Abs( v0.Z - v1.Z ) < Math.Max( Math.Abs( v0.Z ), Math.Abs( v1.Z ) ) * DEPSILON ) )
                return false;

            return true;
        }

        /// <summary>
        /// Absolute per-component tolerance, strict: components 1.0 and 1.05 pass with pTolerance
        /// 0.1 and fail with 0.05.
        /// </summary>
        public static Boolean Compare( BBVector3 v0, BBVector3 v1, Double pTolerance )
        {
            if ( v0 == v1 )
                return true;

            // Fuzzy
            if ( !( Math.Abs( v0.X - v1.X ) < pTolerance ) )
                return false;

            if ( !( Math.Abs( v0.Y - v1.Y ) < pTolerance ) )
                return false;

            if ( !( Math.Abs( v0.Z - v1.Z ) < pTolerance ) )
                return false;

            return true;
        }

        public static Double DistanceSquared( BBVector3 pA, BBVector3 pB )
        {
            return ( pA - pB ).LengthSquared();
        }

        public static Double Distance( BBVector3 pA, BBVector3 pB )
        {
            return ( pA - pB ).Length();
        }

        /// <summary>
        /// Squared distance from pPoint to the infinite line through the two points, |E × (start -
        /// point)|² / |E|² with E = end - start. Line (0,0,0)-(2,0,0) and point (1,3,0) give 36 / 4
        /// = 9.
        /// </summary>
        public static Double GetDistanceSquaredToLine( BBVector3 pLineStart, BBVector3 pLineEnd, BBVector3 pPoint )
        {
            return ( BBVector3.Cross( pLineEnd - pLineStart, pLineStart - pPoint ) ).LengthSquared() / ( pLineEnd - pLineStart ).LengthSquared();
        }

        /// <summary>
        /// Multiplies the vector as a row by the upper-left 3×3 block, so the fourth row's
        /// translation and the fourth column have no effect; the result is not renormalized.
        /// </summary>
        public static BBVector3 TransformNormal( BBVector3 pNormal, ref BBMatrix44 pMatrix )
        {
            // From http://www.c-sharpcorner.com/UploadFile/mahesh/3Dprogramming411302004024433AM/3Dprogramming4.aspx
            var oResult = new BBVector3();
            //Here we use pMatrix.M11 to M14 for X axis and
            // pMatrix.M21 to pMatrix.M24 for Y axis and
            // M31 to M34 for Z axis and
            // M41 to M44 we ignore
            oResult.X = pNormal.X * pMatrix.M11 + pNormal.Y * pMatrix.M21 + pNormal.Z * pMatrix.M31;
            oResult.Y = pNormal.X * pMatrix.M12 + pNormal.Y * pMatrix.M22 + pNormal.Z * pMatrix.M32;
            oResult.Z = pNormal.X * pMatrix.M13 + pNormal.Y * pMatrix.M23 + pNormal.Z * pMatrix.M33;
            return oResult;
        }

        public static BBVector3 TransformNormal( BBVector3 pNormal, BBMatrix44 pMatrix )
        {
            return TransformNormal( pNormal, ref pMatrix );
        }

        /// <summary>
        /// Multiplies the row vector [x y z 1] by the matrix, then divides by the fourth output w.
        /// For an affine matrix, whose fourth column is 0, 0, 0, 1, w is 1 and this is a plain
        /// transform; a w of 0 yields infinite or NaN components.
        /// </summary>
        public static BBVector3 TransformCoordinate( BBVector3 pVector, ref BBMatrix44 pMatrix )
        {
            // From http://www.ogre3d.org/docs/api/html/OgreMatrix4_8h_source.html
            var        dW      = ( pVector.X * pMatrix.M14 + pVector.Y * pMatrix.M24 + pVector.Z * pMatrix.M34 + pMatrix.M44 );
            var oResult = new BBVector3();

            oResult.X = ( pVector.X * pMatrix.M11 + pVector.Y * pMatrix.M21 + pVector.Z * pMatrix.M31 + pMatrix.M41 ) / dW;
            oResult.Y = ( pVector.X * pMatrix.M12 + pVector.Y * pMatrix.M22 + pVector.Z * pMatrix.M32 + pMatrix.M42 ) / dW;
            oResult.Z = ( pVector.X * pMatrix.M13 + pVector.Y * pMatrix.M23 + pVector.Z * pMatrix.M33 + pMatrix.M43 ) / dW;

            return oResult;
        }

        public static BBVector3 TransformCoordinate( BBVector3 pNormal, BBMatrix44 pMatrix )
        {
            return TransformCoordinate( pNormal, ref pMatrix );
        }

        /// <summary>
        /// Replaces each element of the caller's array in place, whereas the overload that returns
        /// an array leaves its input untouched.
        /// </summary>
        public static void TransformCoordinate( ref BBVector3[] pVecs, ref BBMatrix44 pMatrix )
        {
            for ( int i = 0; i < pVecs.Length; i++ )
            {
                pVecs[i] = TransformCoordinate( pVecs[i], ref pMatrix );
            }
        }

        public static BBVector3[] TransformCoordinate( BBVector3[] pVecs, ref BBMatrix44 pMatrix )
        {
            var oVecs = new BBVector3[pVecs.Length];
            for ( int i = 0; i < pVecs.Length; i++ )
            {
                oVecs[i] = TransformCoordinate( pVecs[i], ref pMatrix );
            }

            return oVecs;
        }

        public static Boolean Equals( BBVector3 a, BBVector3 b )
        {
            return Comparer.Equals( a, b );
        }

        public static BBVector3 Maximize( BBVector3 a, BBVector3 b )
        {
            return new BBVector3( Math.Max( a.X, b.X ), Math.Max( a.Y, b.Y ), Math.Max( a.Z, b.Z ) );
        }

        public static BBVector3 Minimize( BBVector3 a, BBVector3 b )
        {
            return new BBVector3( Math.Min( a.X, b.X ), Math.Min( a.Y, b.Y ), Math.Min( a.Z, b.Z ) );
        }

        /// <summary> Returns a vector with each element from another vector made positive </summary>
        /// <param name="pVector"></param>
        /// <returns></returns>
        public static BBVector3 Abs( BBVector3 pVector )
        {
            return new BBVector3( Math.Abs( pVector.X ), Math.Abs( pVector.Y ), Math.Abs( pVector.Z ) );
        }

        /// <summary>
        /// 
        /// Determines if the test vector falls within the angular envelope
        /// created by the two sample vectors in most-counter-clockwise to
        /// most-clockwise fashion from view of the normal direction
        /// </summary>
        public static Boolean VectorIsBetween( BBVector3 pTestVector, BBVector3 pBegin, BBVector3 pEnd, BBVector3 pNormal, Boolean pIncludeBoundaries = false )
        {
            // BBVector3 is a struct and these parameters are not ref, so normalizing them changes
            // only local copies.
            pTestVector.Normalize();
            pBegin.Normalize();
            pEnd.Normalize();
            pNormal.Normalize();

            // Check for boundaries
            var tStartDot   = BBVector3.Dot( pBegin, pTestVector );

            // A test vector whose dot with either bound exceeds 0.999999 sits on that boundary,
            // and pIncludeBoundaries decides the answer.
            if ( tStartDot > 0.999999 )
            {
                return pIncludeBoundaries;
            }

            var tEndDot     = BBVector3.Dot( pEnd, pTestVector );

            if ( tEndDot > 0.999999 )
            {
                return pIncludeBoundaries;
            }
            
            var oSortList = new List<BBVector3>( 3 );
            oSortList.Add( pBegin );
            oSortList.Add( pTestVector );
            oSortList.Add( pEnd );

            // Sorts by counterclockwise angle from pBegin around pNormal in [0, 2π), where pBegin
            // itself measures 0 or nearly so.
            oSortList.Sort( (a, b) =>
            {
                return Math.Sign( BBVector3.AngleBetween_Positive( pBegin, a, pNormal ) - BBVector3.AngleBetween_Positive( pBegin, b, pNormal ) );
            } );
            
            // Accepts exactly the cyclic orders in which pTestVector directly follows pBegin, so
            // the test vector is reached before pEnd when sweeping from pBegin. With pBegin UnitX,
            // pEnd UnitY and normal UnitZ, (1,1,0) at π/4 is inside, while (1,-1,0) at 7π/4 sorts
            // after pEnd and is not.
            if ( ( oSortList[0] == pBegin &&
                   oSortList[1] == pTestVector ) ||
                 ( oSortList[1] == pBegin &&
                   oSortList[2] == pTestVector ) ||
                 ( oSortList[2] == pBegin &&
                   oSortList[0] == pTestVector ) )
            {
                return true;
            }

            return false;
        }

        public static Boolean HasNaN( BBVector3 pVector )
        {
            return ( Double.IsNaN( pVector.X )  ||
                     Double.IsNaN( pVector.Y )  ||
                     Double.IsNaN( pVector.Z ) );
        }

        /// <summary>
        /// Unclamped: pAmount 0 gives pStart, 1 gives pEnd, and values outside [0, 1] extrapolate
        /// along the line.
        /// </summary>
        public static BBVector3 Lerp( BBVector3 pStart, BBVector3 pEnd, Double pAmount )
        {
            return pStart + ( ( pEnd - pStart ) * pAmount );
        }

        /// <summary>
        /// True only for a strictly positive dot, so perpendicular vectors and zero vectors return
        /// false.
        /// </summary>
        public Boolean IsDirectedWith( BBVector3 pVector )
        {
            var dDot = BBVector3.Dot( this, pVector );
            return ( dDot > 0 );
        }

        /// From http://stackoverflow.com/questions/1632073/implementing-fast-double-precision-sqrt/1632332#1632332
        public Double PRCLength()
        {
            // The method works on the squared length, and a zero returns early because the Newton
            // step divides by the current estimate.
            var value = ( this.X * this.X + this.Y * this.Y + this.Z * this.Z );

            // Zero check
            if ( value == 0 )
            {
                return 0;
            }

            // Keeps the squared length for the Newton steps, since value is overwritten by the
            // starting guess.
            var oliVal = value;
            // The IEEE 754 bits of the double: an 11-bit exponent field above a 52-bit mantissa,
            // biased by 1023.
            var oBytes = BitConverter.GetBytes( value );
            var iVal = BitConverter.ToUInt64( oBytes, 0 );
            var iExpo = ( iVal & 0x7ff0000000000000ul ) >> 52; // fetch out exponent portion

            // Only exponents above the bias are halved, so a squared length below 2 starts with
            // its own value as the guess.
            if ( iExpo > 1023 ) // Greater that 1.0
            {
                iExpo = ( ( iExpo - 1023 ) >> 1 ) + 1023; // Change the "root" part of exponent by dividing by two
            }
            iVal &= ~0x7ff0000000000000ul; // Remove all existing part of exponent
            iVal |= ( iExpo << 52 ); //Save the root exponent back
            for ( int i = 7; i >= 0; --i )
            {
                oBytes[i] = (byte)( ( iVal & ( (ulong)0xff << ( 8 * i ) ) ) >> ( 8 * i ) ); // Copy it back
            }
            value = BitConverter.ToDouble( oBytes, 0 );
            double nxtval;
            double curval = value;
            int iCount = 0;
            // Heron step x ← (x + S / x) / 2, which stops when a step no longer changes x. For a
            // squared length of 16 the exponent halves from 4 to 2, the guess is exactly 4, and
            // the first step returns 4.
            do
            {
                nxtval = 0.5 * ( curval + oliVal / curval );
                if ( nxtval == curval )
                    break;
                curval = nxtval;

                ++iCount;
            }
            while ( iCount < 100 );

            // After 100 steps the iteration has settled between adjacent values, either is accurate
            return nxtval;
        }

        /// <summary>
        /// Normalizes the vector, but using PRCLength which is slower but more precise.
        /// </summary>
        public void PRCNormalize()
        {
            // A zero length returns early, leaving the vector unchanged.
            var dLen = PRCLength();

            if ( dLen == 0 )
            {
                return;
            }

            this.X /= dLen;
            this.Y /= dLen;
            this.Z /= dLen;
        }

        public BBVector3 PRCNormalized()
        {
            // A zero length returns this value unchanged.
            var dLen = PRCLength();

            if ( dLen == 0 )
            {
                return this;
            }

            return this / dLen;
        }

        /// <summary>
        /// Rotates pVector by pAngle about pAxis with the axis-angle rotation matrix. It is
        /// right-handed, so a positive angle turns counterclockwise seen from the axis tip. The
        /// formula assumes a unit-length axis and uses pAxis as given. Rotating UnitX about UnitZ
        /// by π/2 gives UnitY up to rounding.
        /// </summary>
        internal static BBVector3 RotateAxisAngle( BBVector3 pVector, BBVector3 pAxis, Double pAngle )
        {
            BBVector3 oRotatedPoint = new BBVector3();

            var oAxis = pAxis;
            var dSin = Math.Sin(pAngle);
            var dCos = Math.Cos(pAngle);
            var dUCos = 1 - dCos;

            oRotatedPoint.X = (pVector.X * (dCos + oAxis.X * oAxis.X * dUCos) + pVector.Y * (oAxis.X * oAxis.Y * dUCos - oAxis.Z * dSin) + pVector.Z * (oAxis.X * oAxis.Z * dUCos + oAxis.Y * dSin));
            oRotatedPoint.Y = (pVector.X * (oAxis.Y * oAxis.X * dUCos + oAxis.Z * dSin) + pVector.Y * (dCos + oAxis.Y * oAxis.Y * dUCos) + pVector.Z * (oAxis.Y * oAxis.Z * dUCos - oAxis.X * dSin));
            oRotatedPoint.Z = (pVector.X * (oAxis.Z * oAxis.X * dUCos - oAxis.Y * dSin) + pVector.Y * (oAxis.Z * oAxis.Y * dUCos + oAxis.X * dSin) + pVector.Z * (dCos + oAxis.Z * oAxis.Z * dUCos));

            return oRotatedPoint;
        }

        /// <summary>
        /// Passes each component through FloatUtil.Denoise in place, the same mapping the comparers
        /// apply before hashing.
        /// </summary>
        internal void Denoise()
        {
            this.X = FloatUtil.Denoise( this.X );
            this.Y = FloatUtil.Denoise( this.Y );
            this.Z = FloatUtil.Denoise( this.Z );
        }

        /// <summary>
        /// From http://stackoverflow.com/questions/2354821/raytracing-how-to-know-an-objects-coordinates-on-screen-in-pixels
        /// </summary>
        public static BBVector3 Unproject( BBVector3 pVector, Int32 pX, Int32 pY, Int32 pWidth, Int32 pHeight, Single pMinZ, Single pMaxZ, BBMatrix44 pProjection )
        {
            // Inverts the projection so device coordinates map back through TransformCoordinate,
            // including its w divide.
            var oInvProj = BBMatrix44.Invert( pProjection );
            var oProjected = BBVector3.Zero;
            
            // Viewport pixels to device coordinates: X runs from -1 to 1 left to right, Y is
            // flipped to run from 1 to -1 top to bottom, and Z maps pMinZ..pMaxZ onto 0..1. Pixel
            // (400,300) of an 800×600 viewport at pX = pY = 0 becomes X = 0, Y = 0.
            oProjected.X = ( ( pVector.X - pX ) / pWidth ) * 2 - 1;
            oProjected.Y = 1 - ( ( pVector.Y - pY ) / pHeight ) * 2;
            oProjected.Z = ( pVector.Z - pMinZ ) / ( pMaxZ - pMinZ );

            var oResult = BBVector3.TransformCoordinate( oProjected, oInvProj );

            return oResult;
        }
    }
}
