using System;

namespace Mirilix.Core.Graphics {
	public struct BBPoint {
		
		public static readonly BBPoint Empty = new BBPoint();
		
		public int X;
		public int Y;
		
		public BBPoint(int x, int y) {
			X = x;
			Y = y;
		}
		
		public bool IsEmpty { get { return X == 0 && Y == 0; } }
		
		/// <summary>
		/// Rounds each coordinate to the nearest int, halves away from zero as System.Drawing's
		/// Point.Round does: (1.5, -1.5) gives (2, -2).
		/// </summary>
		public static BBPoint Round(BBPointF value) {
			return new BBPoint((int)Math.Round(value.X, MidpointRounding.AwayFromZero), (int)Math.Round(value.Y, MidpointRounding.AwayFromZero));
		}
		
		public static BBPoint operator -(BBPoint left, BBPoint right) {
			return new BBPoint(left.X - right.X, left.Y - right.Y);
		}
		
		public static bool operator ==(BBPoint left, BBPoint right) {
			return left.X == right.X && left.Y == right.Y;
		}
		
		public static bool operator !=(BBPoint left, BBPoint right) {
			return !(left == right);
		}
		
		public override bool Equals(Object obj) {
			return obj is BBPoint && this == (BBPoint)obj;
		}
		
		public override int GetHashCode() {
			return unchecked(X ^ (Y << 16) ^ (Y >> 16));
		}
		
		public override string ToString() {
			return string.Format("{{X={0}, Y={1}}}", X, Y);
		}
	}
}
