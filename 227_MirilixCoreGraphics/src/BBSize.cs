using System;

namespace Mirilix.Core.Graphics {
	public struct BBSize {
		
		public static readonly BBSize Empty = new BBSize();
		
		public int Width;
		public int Height;
		
		public BBSize(int width, int height) {
			Width  = width;
			Height = height;
		}
		
		/// <summary>
		/// Rounds halves away from zero, as System.Drawing's Size.Round does.
		/// </summary>
		public static BBSize Round(BBSizeF value) {
			return new BBSize((int)Math.Round(value.Width, MidpointRounding.AwayFromZero), (int)Math.Round(value.Height, MidpointRounding.AwayFromZero));
		}
		
		public static implicit operator BBSizeF(BBSize size) {
			return new BBSizeF(size.Width, size.Height);
		}
		
		public static bool operator ==(BBSize left, BBSize right) {
			return left.Width == right.Width && left.Height == right.Height;
		}
		
		public static bool operator !=(BBSize left, BBSize right) {
			return !(left == right);
		}
		
		public override bool Equals(Object obj) {
			return obj is BBSize && this == (BBSize)obj;
		}
		
		public override int GetHashCode() {
			return unchecked(Width ^ (Height << 16) ^ (Height >> 16));
		}
		
		public override string ToString() {
			return string.Format("{{Width={0}, Height={1}}}", Width, Height);
		}
	}
}
