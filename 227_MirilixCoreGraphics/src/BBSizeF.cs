using System;

namespace Mirilix.Core.Graphics {
	public struct BBSizeF {
		
		public static readonly BBSizeF Empty = new BBSizeF();
		
		public float Width;
		public float Height;
		
		public BBSizeF(float width, float height) {
			Width  = width;
			Height = height;
		}
		
		public float Area { get { return Width * Height; } }
		
		public bool IsEmpty { get { return Width == 0f && Height == 0f; } }
		
		public static bool operator ==(BBSizeF left, BBSizeF right) {
			return left.Width == right.Width && left.Height == right.Height;
		}
		
		public static bool operator !=(BBSizeF left, BBSizeF right) {
			return !(left == right);
		}
		
		public override bool Equals(Object obj) {
			return obj is BBSizeF && this == (BBSizeF)obj;
		}
		
		public override int GetHashCode() {
			int hash = 17;
			hash = hash * 23 + Width.GetHashCode();
			hash = hash * 23 + Height.GetHashCode();
			return hash;
		}
		
		public override string ToString() {
			return string.Format("{{Width={0}, Height={1}}}", Width, Height);
		}
	}
}
