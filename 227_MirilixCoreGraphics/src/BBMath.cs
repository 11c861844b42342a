using System;

namespace Mirilix.Core.Graphics {
	/// <summary>
	/// Tolerant float/double comparisons and small numeric helpers. Two values count as equal
	/// when they differ by at most EPSILON (absolute), or LARGE_EPSILON for the "large" forms.
	/// </summary>
	public static class BBMath {
		
		private const float EPSILON       = 0.0001f;
		private const float LARGE_EPSILON = 0.01f;
		
		private static readonly float[]  s_aInvPow10f = { 1f, 1e-1f, 1e-2f, 1e-3f, 1e-4f, 1e-5f, 1e-6f, 1e-7f, 1e-8f, 1e-9f, 1e-10f };
		private static readonly double[] s_aInvPow10d = { 1d, 1e-1, 1e-2, 1e-3, 1e-4, 1e-5, 1e-6, 1e-7, 1e-8, 1e-9, 1e-10, 1e-11, 1e-12, 1e-13, 1e-14, 1e-15, 1e-16 };
		
		public static bool Equals(float a, float b) {
			return Math.Abs(a - b) <= EPSILON;
		}
		
		public static bool Equals(double a, double b) {
			return Math.Abs(a - b) <= EPSILON;
		}
		
		public static bool Equals(float a, float b, float epsilon) {
			return Math.Abs(a - b) <= epsilon;
		}
		
		public static bool Equals(double a, double b, double epsilon) {
			return Math.Abs(a - b) <= epsilon;
		}
		
		public static bool IsZero(this float value) {
			return Math.Abs(value) <= EPSILON;
		}
		
		public static bool IsZero(double value) {
			return Math.Abs(value) <= EPSILON;
		}
		
		public static bool IsZero(float value, float epsilon) => Math.Abs(value) <= epsilon;
		
		/// <summary>0 when a and b are within EPSILON, otherwise -1 (a less) or 1 (a greater).</summary>
		public static int Compare(float a, float b) {
			return Compare(a, b, EPSILON);
		}
		
		public static int Compare(double a, double b) {
			return Compare(a, b, EPSILON);
		}
		
		public static int Compare(float a, float b, float epsilon) {
			if (Math.Abs(a - b) <= epsilon)
				return 0;
			return a < b ? -1 : 1;
		}
		
		public static int Compare(double a, double b, double epsilon) {
			if (Math.Abs(a - b) <= epsilon)
				return 0;
			return a < b ? -1 : 1;
		}
		
		public static int CompareLargeEpsilon(float a, float b) {
			return Compare(a, b, LARGE_EPSILON);
		}
		
		/// <summary>True when a and b are within EPSILON.</summary>
		public static bool CompareFloat(this float a, float b) {
			return Equals(a, b);
		}
		
		/// <summary>
		/// True when a differs from b by at most pPercent percent of b: ComparePercent(99.5, 100, 1)
		/// is true, ComparePercent(98, 100, 1) false.
		/// </summary>
		public static bool ComparePercent(float a, float b, float pPercent) {
			return Math.Abs(a - b) <= Math.Abs(b) * pPercent / 100f;
		}
		
		public static T Clamp<T>(T value, T min, T max) where T : IComparable<T> {
			if (value.CompareTo(min) < 0)
				return min;
			if (value.CompareTo(max) > 0)
				return max;
			return value;
		}
		
		/// <summary>10 to the power -n: GetInvPow10f(2) is 0.01.</summary>
		public static float GetInvPow10f(int n) {
			if (n >= 0 && n < s_aInvPow10f.Length)
				return s_aInvPow10f[n];
			return (float)Math.Pow(10, -n);
		}
		
		public static double GetInvPow10d(int n) {
			if (n >= 0 && n < s_aInvPow10d.Length)
				return s_aInvPow10d[n];
			return Math.Pow(10, -n);
		}
		
		/// <summary>
		/// Greatest common divisor of two whole numbers held in doubles (Euclid on the rounded
		/// absolute values): Gcd(8, 16) is 8, Gcd(x, 0) is |x|.
		/// </summary>
		public static double Gcd(double a, double b) {
			a = Math.Abs(Math.Round(a));
			b = Math.Abs(Math.Round(b));
			while (b != 0) {
				double t = a % b;
				a = b;
				b = t;
			}
			return a;
		}
		
		public static float DegreesToRadians(float degrees) {
			return (float)(degrees * Math.PI / 180.0);
		}
		
		public static double DegreesToRadiansD(double degrees) {
			return degrees * Math.PI / 180.0;
		}
		
		public static float RadiansToDegree(float radians) {
			return (float)(radians * 180.0 / Math.PI);
		}
		
		public static double RadiansToDegreesD(double radians) {
			return radians * 180.0 / Math.PI;
		}
		
		/// <summary>
		/// True when the four corners, in order, make an axis-aligned rectangle, starting along
		/// either axis: 1-2 and 3-4 share Y while 2-3 and 4-1 share X, or the other way round
		/// (compared within EPSILON). A degenerate one (a line or a point) also passes.
		/// </summary>
		public static bool IsRecangle(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4) {
			if (Equals(y1, y2) && Equals(x2, x3) && Equals(y3, y4) && Equals(x4, x1))
				return true;
			return Equals(x1, x2) && Equals(y2, y3) && Equals(x3, x4) && Equals(y4, y1);
		}
	}
}
