using System;

namespace Mirilix.Core.Graphics {
	public struct BBPointF {
		
		public static readonly BBPointF Empty = new BBPointF();
		
		public float X;
		public float Y;
		
		public BBPointF(float x, float y) {
			X = x;
			Y = y;
		}
		
		public bool IsEmpty { get { return X == 0f && Y == 0f; } }
		
		public static float Distance(BBPointF a, BBPointF b) {
			double dx = b.X - a.X;
			double dy = b.Y - a.Y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}
		
		public static BBPointF operator +(BBPointF left, BBPointF right) {
			return new BBPointF(left.X + right.X, left.Y + right.Y);
		}
		
		public static BBPointF operator -(BBPointF left, BBPointF right) {
			return new BBPointF(left.X - right.X, left.Y - right.Y);
		}
		
		public static BBPointF operator -(BBPointF pt, BBSizeF sz) {
			return new BBPointF(pt.X - sz.Width, pt.Y - sz.Height);
		}
		
		public static BBPointF operator -(BBPointF pt) {
			return new BBPointF(-pt.X, -pt.Y);
		}
		
		public static BBPointF operator *(BBPointF pt, float scale) => new BBPointF(pt.X * scale, pt.Y * scale);
		
		public static bool operator ==(BBPointF left, BBPointF right) {
			return left.X == right.X && left.Y == right.Y;
		}
		
		public static bool operator !=(BBPointF left, BBPointF right) {
			return !(left == right);
		}
		
		public static implicit operator BBPointF(BBPoint p) {
			return new BBPointF(p.X, p.Y);
		}
		
		public override bool Equals(Object obj) {
			return obj is BBPointF && this == (BBPointF)obj;
		}
		
		public override int GetHashCode() {
			int hash = 17;
			hash = hash * 23 + X.GetHashCode();
			hash = hash * 23 + Y.GetHashCode();
			return hash;
		}
		
		public override string ToString() {
			return string.Format("{{X={0}, Y={1}}}", X, Y);
		}
	}
}
