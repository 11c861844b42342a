using System;
using System.Collections.Generic;
using SlimDX;

namespace Mirilix.Util._3D {
    /// <summary>
    /// Float equality within a relative tolerance of |x|/precision, or an absolute tolerance of
    /// 1/precision near zero.
    /// </summary>
    public class FloatComparer : EqualityComparer<float> {

        /// <summary>
        /// Default precision; each comparer keeps the precision it was constructed with.
        /// </summary>
        public static float Precision = 1000000f;

        private float m_fPrecision;

        public static bool Equals(float x, float y, float pPrecision) {
            if ((x == y) || ( x != 0f && y != 0f && Math.Abs(x - y) < Math.Abs(x) / pPrecision ) || (Math.Abs(x - y) < (1f / pPrecision))) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Strict "less than" by more than the relative tolerance; values within tolerance are not
        /// less.
        /// </summary>
        public static bool LessThan(float x, float y, float pPrecision = 100000) {
            return x - y < -Math.Abs(x) / pPrecision;
        }

        public override bool Equals(float x, float y) {
            return Equals(x, y, m_fPrecision);
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param><exception cref="T:System.ArgumentNullException">The type of <paramref name="obj"/> is a reference type and <paramref name="obj"/> is null.</exception>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode(float obj) {
            // Equality uses a tolerance, so every value gets the same hash code.
            return 0;
        }

        public static float Denoise(float x) {
            if (x == 0f) {
                return 0f;
            }
            // Rounds to 4 significant digits: 123.456 has power 0.1 and becomes 123.5, so nearby
            // values hash alike. Values straddling a rounding boundary can still be Equals but
            // hash differently.
            var power = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(x))) + 1 - 4);
            float noiseless = (float)(power * Math.Round(x / (float)power));
            return noiseless;
        }

        public FloatComparer(float pPrecision = 1000000) {
            m_fPrecision = pPrecision;
        }
    }

    public class DoubleComparer : EqualityComparer<double> {

        /// <summary>
        /// Static and overwritten by every constructor call, shared by all instances and by
        /// UVPair's Bounded.
        /// </summary>
        public static double Precision = (double)100000000000;

        public static bool Equals(double x, double y, double pPrecision) {
            if ((x == y) || ( x != 0 && y != 0 && Math.Abs(x - y) < Math.Abs(x) / pPrecision ) || (Math.Abs(x - y) < (1.0 / pPrecision))) {
                return true;
            }
            return false;
        }

        public static bool LessThan(double x, double y, double pPrecision = 100000000000) {
            return x - y < -Math.Abs(x) / pPrecision;
        }

        public override bool Equals(double x, double y) {
            return Equals(x, y, Precision);
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param><exception cref="T:System.ArgumentNullException">The type of <paramref name="obj"/> is a reference type and <paramref name="obj"/> is null.</exception>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode(double obj) {
            // Equality uses a tolerance, so every value gets the same hash code.
            return 0;
        }

        public static double Denoise(double x) {
            if (x == 0) {
                return 0f;
            } 
            // Truncates to 15 significant digits rather than rounding.
            var power = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(x))) + 1 - 15);
            double noiseless = power * Math.Truncate(x / power); 
            return noiseless;
        }

        /// <summary>
        /// The parameter is a float, so the default precision is stored as the nearest float value,
        /// not exactly 1e11.
        /// </summary>
        public DoubleComparer(float pPrecision = 100000000000) {
            Precision = pPrecision;
        }
    }

    class UVPairComparer : EqualityComparer<UVPair> {

        public override bool Equals(UVPair x, UVPair y) {
			return DoubleComparer.Equals(x.U, y.U, DoubleComparer.Precision) && DoubleComparer.Equals(x.V, y.V, DoubleComparer.Precision);
        }

        /// <summary>
        /// Equality uses a tolerance, so every pair gets the same hash code.
        /// </summary>
        public override int GetHashCode(UVPair obj) {
            return 0;
        }

    }

    class Vector2Comparer : EqualityComparer<Vector2> {

        public static float tPrecision = 0.000001f;

        public override bool Equals(Vector2 x, Vector2 y) {
            return FloatComparer.Equals(x.X, y.X, 100000) && FloatComparer.Equals(x.Y, y.Y, 100000);
        }

        public override int GetHashCode(Vector2 obj) {

            var codeU = obj.X - (obj.X % tPrecision);
            var codeV = obj.Y - (obj.Y % tPrecision);

            return (codeU.GetHashCode() + codeV.GetHashCode());

        }
    }


    class Vector3Comparer : EqualityComparer<Vector3> {

        /// <summary>
        /// Maximum distance in float ordering steps for UlpEquals.
        /// </summary>
        static int off = 4;

        //Intended for use in lookups.
        internal static bool UlpEquals(float a, float b) {
            //Denote bits of control as: [s][EEEEEEEE][FFFFFFFFFFFFFFFFFFFFFFF]
            //so the a-th bit of control is represented as: c_a

            //Check equality
            //Compare as IEEE signed integer bits:
            //  a < b --> TwosComplement(a) < TwosComplement(b)
            //Compare c_a to c_b

            //Convert floats to signed integer bits
            unsafe {
                int aT = ((int*)&(a))[0];
                // Negative floats are remapped so that integer order matches float order across
                // zero, letting the difference count representable steps.
                if (aT < 0)
                    aT = Int32.MinValue - aT;
                int bT = ((int*)&(b))[0];
                if (bT < 0)
                    bT = Int32.MinValue - bT;

                int diff = Math.Abs(aT - bT);
                if (diff <= off)
                    return true;
                else
                    return false;
            }


        }

        public override bool Equals(Vector3 x, Vector3 y) {
            return VectorCompare(x, y);
        }

        /// <summary>
        /// Each component uses a relative tolerance of 1/10000.
        /// </summary>
        public static bool VectorCompare(Vector3 x, Vector3 y) {
            return FloatComparer.Equals(x.X, y.X, 10000) && FloatComparer.Equals(x.Y, y.Y, 10000) && FloatComparer.Equals(x.Z, y.Z, 10000);
        }

        public override int GetHashCode(Vector3 obj) {

            // Hashing uses the same 4-digit denoising as FloatComparer, so vectors that compare
            // equal usually hash alike.
            var codeX = FloatComparer.Denoise(obj.X);
            var codeY = FloatComparer.Denoise(obj.Y);
            var codeZ = FloatComparer.Denoise(obj.Z);

            return (codeX.GetHashCode() + codeY.GetHashCode() + codeZ.GetHashCode());
        }

    }
}
