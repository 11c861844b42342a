using System;

namespace Mirilix.Core.Graphics {
	/// <summary>
	/// An int rectangle with System.Drawing.Rectangle's rules (see BBRectangleF).
	/// </summary>
	public struct BBRectangle {
		
		public static readonly BBRectangle Empty = new BBRectangle();
		
		public int X;
		public int Y;
		public int Width;
		public int Height;
		
		public BBRectangle(int x, int y, int width, int height) {
			X      = x;
			Y      = y;
			Width  = width;
			Height = height;
		}
		
		public BBRectangle(BBPoint location, BBSize size) : this(location.X, location.Y, size.Width, size.Height) {
		}
		
		public static BBRectangle FromLTRB(int left, int top, int right, int bottom) {
			return new BBRectangle(left, top, right - left, bottom - top);
		}
		
		public BBPoint Location {
			get { return new BBPoint(X, Y); }
			set { X = value.X; Y = value.Y; }
		}
		
		public BBSize Size {
			get { return new BBSize(Width, Height); }
			set { Width = value.Width; Height = value.Height; }
		}
		
		public int Left   { get { return X; } }
		public int Top    { get { return Y; } }
		public int Right  { get { return X + Width; } }
		public int Bottom { get { return Y + Height; } }
		
		/// <summary>The centre, with integer division (rounded towards zero).</summary>
		public BBPoint CenterPoint { get { return new BBPoint(X + Width / 2, Y + Height / 2); } }
		
		/// <summary>True only when all four values are zero, as Rectangle.IsEmpty.</summary>
		public bool IsEmpty { get { return X == 0 && Y == 0 && Width == 0 && Height == 0; } }
		
		/// <summary>Halves round away from zero, as Rectangle.Round.</summary>
		public static BBRectangle Round(BBRectangleF value) {
			return new BBRectangle(RoundAway(value.X), RoundAway(value.Y), RoundAway(value.Width), RoundAway(value.Height));
		}
		
		public static BBRectangle Truncate(BBRectangleF value) {
			return new BBRectangle((int)value.X, (int)value.Y, (int)value.Width, (int)value.Height);
		}
		
		/// <summary>Each of X, Y, Width and Height rounded up by itself, as Rectangle.Ceiling.</summary>
		public static BBRectangle Ceiling(BBRectangleF value) {
			return new BBRectangle((int)Math.Ceiling(value.X), (int)Math.Ceiling(value.Y), (int)Math.Ceiling(value.Width), (int)Math.Ceiling(value.Height));
		}
		
		private static int RoundAway(float value) {
			return (int)Math.Round(value, MidpointRounding.AwayFromZero);
		}
		
		public bool Contains(int x, int y) {
			return X <= x && x < X + Width && Y <= y && y < Y + Height;
		}
		
		public bool Contains(BBPoint pt) {
			return Contains(pt.X, pt.Y);
		}
		
		public bool Contains(BBRectangle rect) {
			return X <= rect.X && rect.X + rect.Width <= X + Width &&
			       Y <= rect.Y && rect.Y + rect.Height <= Y + Height;
		}
		
		public bool IntersectsWith(BBRectangle rect) {
			return rect.X < X + Width && X < rect.X + rect.Width &&
			       rect.Y < Y + Height && Y < rect.Y + rect.Height;
		}
		
		public void Intersect(BBRectangle rect) {
			this = Intersect(rect, this);
		}
		
		public static BBRectangle Intersect(BBRectangle a, BBRectangle b) {
			int x1 = Math.Max(a.X, b.X);
			int x2 = Math.Min(a.X + a.Width, b.X + b.Width);
			int y1 = Math.Max(a.Y, b.Y);
			int y2 = Math.Min(a.Y + a.Height, b.Y + b.Height);
			if (x2 >= x1 && y2 >= y1)
				return new BBRectangle(x1, y1, x2 - x1, y2 - y1);
			return Empty;
		}
		
		public static BBRectangle Union(BBRectangle a, BBRectangle b) {
			int x1 = Math.Min(a.X, b.X);
			int x2 = Math.Max(a.X + a.Width, b.X + b.Width);
			int y1 = Math.Min(a.Y, b.Y);
			int y2 = Math.Max(a.Y + a.Height, b.Y + b.Height);
			return new BBRectangle(x1, y1, x2 - x1, y2 - y1);
		}
		
		public void Inflate(int width, int height) {
			X      -= width;
			Y      -= height;
			Width  += 2 * width;
			Height += 2 * height;
		}
		
		public static BBRectangle Inflate(BBRectangle rect, int x, int y) {
			rect.Inflate(x, y);
			return rect;
		}
		
		public void Offset(int x, int y) {
			X += x;
			Y += y;
		}
		
		public static bool operator ==(BBRectangle left, BBRectangle right) {
			return left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
		}
		
		public static bool operator !=(BBRectangle left, BBRectangle right) {
			return !(left == right);
		}
		
		public override bool Equals(Object obj) {
			return obj is BBRectangle && this == (BBRectangle)obj;
		}
		
		public override int GetHashCode() {
			return unchecked(X ^ ((Y << 13) | (Y >> 19)) ^ ((Width << 26) | (Width >> 6)) ^ ((Height << 7) | (Height >> 25)));
		}
		
		public override string ToString() {
			return string.Format("{{X={0},Y={1},Width={2},Height={3}}}", X, Y, Width, Height);
		}
	}
}
