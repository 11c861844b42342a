using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX {
    /**
    * A class that contains a collection of static methods for floating
    * point comparisons.
    */
    public static class FloatUtil {
        /// <summary>
        /// Shared comparers; each keeps the precision it was constructed with.
        /// </summary>
        private static FloatComparer Comparer = new FloatComparer();
        private static DoubleComparer DoubleComparer = new DoubleComparer();

        public static bool Equals(float x, float y) {
            return FloatUtil.Comparer.Equals(x, y);
        }

        public static bool Equals(double x, double y) {
            return FloatUtil.DoubleComparer.Equals(x, y);
        }

        /// <summary>
        /// Change with predefined precission. Does not change the value if it's close to zero
        /// </summary>
        public static float Denoise(float x) {
            if (x == 0) return 0;
            // The step keeps about six significant digits and truncates toward zero; for 123.4567
            // the step is 0.001, giving 123.456.
            var d = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(x))) + 1 - 6);
            return (float)(d * Math.Truncate(x / (float)d));
        }
        /// <summary>
        /// Change with predefined precission. Does not change the value if it's close to zero
        /// </summary>
        public static double Denoise(double x) {
            if (x == 0) return 0;
            // Same as the float version with fifteen significant digits, close to a double's
            // precision.
            var d = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(x))) + 1 - 15);
            return d * Math.Truncate(x / d);
        }

    }

    /**
    * A class for floating point comparisons.
    */
    public class FloatComparer : EqualityComparer<float> {

        /// <summary>
        /// Default precision; each FloatComparer keeps the precision it was constructed with.
        /// </summary>
        public static float Precision = 1000000.0f;

        private float PrecisionMember;

        /**
        * Constructor.  
        *
        * @param pPrecision The precision, ex., 100000.0.
        */
        public FloatComparer(float pPrecision = 1000000f) {
            PrecisionMember = pPrecision;
        }

        /**
        * A comparison.  The question is somewhat complicated by the fact
        * that represenation error means that a mathematically zero
        * measurement in floating point might not come out to be zero.  We
        * therefore accept either a relative precision or an absolute
        * precision, whichever is larger.
        *
        * @param x The left value
        * @param y The right value
        * @param pPrecision The precision.
        *
        * @return True if the numbers are equal within the precision.
        */
        public static bool Equals(float x, float y, float pPrecision) {
            if (x == y)
                return true;
            // The relative test scales with x; with precision 1e6, 1000000 and 1000000.5 are equal
            // because their gap is below 1.
            if ((x != 0) && (y != 0) &&
                 (Math.Abs(x - y) < Math.Abs(x) / pPrecision))
                return true;
            // Near zero the absolute test applies: values within 1/precision, for example 1e-6,
            // are equal.
            return Math.Abs(x - y) < 1f / pPrecision;
        }

        /**
         * A comparison.  The question is somewhat complicated by the fact
         * that represenation error means that a mathematically zero
         * measurement in floating point might not come out to be zero.  We
         * therefore accept either a relative precision or an absolute
         * precision, whichever is larger.
         *
         * @param x The left value
         * @param y The right value
         * @param pPrecision The precision.
         *
         * @return True if left value is lower than the right value by more than
         * half of the hidden decimal point digit
         */
        public static bool LessThan(float x, float y, float pPrecision = 100000.0f) {
            // True only when x is lower than y by more than the relative gap |x|/precision; when x
            // is 0 any negative difference counts.
            return x - y < -Math.Abs(x) / pPrecision;
        }

        /**
        * A comparison. 
        * 
        * @param x The left value
        * @param y The right value
        */
        public override bool Equals(float x, float y) {
            return Equals(x, y, PrecisionMember);
        }

        /**
        * A hash code for the class.
        * 
        * @param obj The object to get the hash code for.
        */
        public override int GetHashCode(float obj) {
            // Equality uses a tolerance, so values that compare equal may differ in any digit;
            // every value therefore gets the same hash code.
            return 0;
        }

        public static float Denoise(float x) {
            if (x == 0) return 0;
            double d = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(x))) + 1 - 6);
            return (float)(d * Math.Truncate(x / (float)d));
        }
    }

    /**
    * A class for floating point comparisons.
    */
    public class DoubleComparer : EqualityComparer<double> {

        /// <summary>
        /// 32-bit processes use a looser default of 1e6 and 64-bit processes 1e11, so results can
        /// depend on the process bitness.
        /// </summary>
        public static double Precision = IntPtr.Size == 4 ? 1000000.0 : 100000000000.0;

        private double PrecisionMember;

        /**
        * Constructor.  
        */
        public DoubleComparer() {
            // The default is copied per instance, so later changes to the static Precision do not
            // affect existing comparers.
            PrecisionMember = Precision;
        }

        /**
        * Constructor.  
        *
        * @param pPrecision The precision, ex., 100000.0.
        */
        public DoubleComparer(double pPrecision) {
            PrecisionMember = pPrecision;
        }


        /**
        * A comparison.  The question is somewhat complicated by the fact
        * that represenation error means that a mathematically zero
        * measurement in floating point might not come out to be zero.  We
        * therefore accept either a relative precision or an absolute
        * precision, whichever is larger.
        *
        * @param x The left value
        * @param y The right value
        * @param pPrecision The precision, ex., 100000.0.
        *
        * @return True if the numbers are equal within the precision.
        */
        public static bool Equals(double x, double y, double pPrecision) {
            if (x == y)
                return true;
            if ((x != 0) && (y != 0) &&
                 (Math.Abs(x - y) < Math.Abs(x) / pPrecision))
                return true;
            return Math.Abs(x - y) < 1.0 / pPrecision;
        }

        /**
        * A comparison.  The question is somewhat complicated by the fact
        * that represenation error means that a mathematically zero
        * measurement in floating point might not come out to be zero.  We
        * therefore accept either a relative precision or an absolute
        * precision, whichever is larger.
        *
        * @param x The left value
        * @param y The right value
        *
        * @return True if left value is lower than the right value by more than
        * half of the hidden decimal point digit
        */
        public static bool LessThan(double x, double y) {
            // Uses the static Precision, not a comparer's own member.
            return x - y < -Math.Abs(x) / Precision;
        }

        /**
        * A comparison.  The question is somewhat complicated by the fact
        * that represenation error means that a mathematically zero
        * measurement in floating point might not come out to be zero.  We
        * therefore accept either a relative precision or an absolute
        * precision, whichever is larger.
        *
        * @param x The left value
        * @param y The right value
        * @param pPrecision The precision,
        *
        * @return True if left value is lower than the right value by more than
        * half of the hidden decimal point digit
        */
        public static bool LessThan(double x, double y, double pPrecision) {
            return x - y < -Math.Abs(x) / pPrecision;
        }


        /**
        * A comparison.
        * 
        * @param x The left value
        * @param y The right value
        */
        public override bool Equals(double x, double y) {
            return Equals(x, y, this.PrecisionMember);
        }

        /**
        * A hash code for the class.
        * 
        * @param obj The object to get the hash code for.
        */
        public override int GetHashCode(double obj) {
            // Equals uses a tolerance that is not transitive, so every value hashes the same.
            return 0;
        }

        /// <summary>
        /// Change with predefined precission. Does not change the value if it's close to zero
        /// </summary>
        public static double Denoise(double x) {
            if (x == 0) return 0;
            var d = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(x))) + 1 - 15);
            return d * Math.Truncate(x / d);
        }
    }
}
