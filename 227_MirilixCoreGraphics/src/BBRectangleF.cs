using System;
using System.Collections.Generic;

namespace Mirilix.Core.Graphics {
	/// <summary>
	/// A float rectangle with System.Drawing.RectangleF's rules: Right/Bottom are X+Width and
	/// Y+Height; Contains takes the left/top edges and leaves out the right/bottom ones;
	/// IntersectsWith needs a shared area (touching edges do not count); Intersect of rectangles
	/// that only touch gives a zero-size rectangle, of disjoint ones Empty.
	/// </summary>
	public struct BBRectangleF {
		
		public static readonly BBRectangleF Empty = new BBRectangleF();
		
		/// <summary>The unit square (0,0)-(1,1): an image's own space in PDF.</summary>
		public static readonly BBRectangleF UnitRect = new BBRectangleF(0f, 0f, 1f, 1f);
		
		/// <summary>
		/// A very large but finite rectangle (±4194304, within what GDI+ clips without overflow),
		/// used as "no bounds" where the edges must still be real numbers.
		/// </summary>
		public static readonly BBRectangleF NotActuallyInfinite = new BBRectangleF(-4194304f, -4194304f, 8388608f, 8388608f);
		
		/// <summary>
		/// The largest rectangle a float can hold: from -float.MaxValue/2 with width and height
		/// float.MaxValue, so Right and Bottom stay finite.
		/// </summary>
		public static readonly BBRectangleF Infinant = new BBRectangleF(-float.MaxValue / 2f, -float.MaxValue / 2f, float.MaxValue, float.MaxValue);
		
		public float X;
		public float Y;
		public float Width;
		public float Height;
		
		public BBRectangleF(float x, float y, float width, float height) {
			X      = x;
			Y      = y;
			Width  = width;
			Height = height;
		}
		
		public BBRectangleF(BBPointF location, BBSizeF size) : this(location.X, location.Y, size.Width, size.Height) {
		}
		
		/// <summary>The bounding box of two opposite corners, in any order.</summary>
		public BBRectangleF(BBPointF corner1, BBPointF corner2)
			: this(Math.Min(corner1.X, corner2.X), Math.Min(corner1.Y, corner2.Y),
			       Math.Abs(corner2.X - corner1.X), Math.Abs(corner2.Y - corner1.Y)) {
		}
		
		public static BBRectangleF FromLTRB(float left, float top, float right, float bottom) {
			return new BBRectangleF(left, top, right - left, bottom - top);
		}
		
		public BBPointF Location {
			get { return new BBPointF(X, Y); }
			set { X = value.X; Y = value.Y; }
		}
		
		public BBSizeF Size {
			get { return new BBSizeF(Width, Height); }
			set { Width = value.Width; Height = value.Height; }
		}
		
		public float Left   { get { return X; } }
		public float Top    { get { return Y; } }
		public float Right  { get { return X + Width; } }
		public float Bottom { get { return Y + Height; } }
		
		// Reference points. Top is the Y edge and Bottom the Y + Height edge, as in RectangleF; in
		// PDF space (y up) TopLeft is therefore the visually lower-left corner.
		public BBPointF CenterPoint  { get { return new BBPointF(X + Width / 2f, Y + Height / 2f); } }
		public BBPointF TopLeft      { get { return new BBPointF(X, Y); } }
		public BBPointF TopRight     { get { return new BBPointF(X + Width, Y); } }
		public BBPointF BottomLeft   { get { return new BBPointF(X, Y + Height); } }
		public BBPointF BottomRight  { get { return new BBPointF(X + Width, Y + Height); } }
		public BBPointF TopMiddle    { get { return new BBPointF(X + Width / 2f, Y); } }
		public BBPointF BottomMiddle { get { return new BBPointF(X + Width / 2f, Y + Height); } }
		public BBPointF LeftMiddle   { get { return new BBPointF(X, Y + Height / 2f); } }
		public BBPointF RightMiddle  { get { return new BBPointF(X + Width, Y + Height / 2f); } }
		
		/// <summary>
		/// The point at the given fractions of Width and Height from (X, Y): GetPoint(0.5, 0.5) is
		/// the centre; fractions outside 0..1 lie outside the rectangle.
		/// </summary>
		public BBPointF GetPoint(float fractionX, float fractionY) {
			return new BBPointF(X + Width * fractionX, Y + Height * fractionY);
		}
		
		/// <summary>True when Width or Height is zero or less, as RectangleF.IsEmpty.</summary>
		public bool IsEmpty { get { return Width <= 0f || Height <= 0f; } }
		
		public bool Contains(float x, float y) {
			return X <= x && x < X + Width && Y <= y && y < Y + Height;
		}
		
		public bool Contains(BBPointF pt) {
			return Contains(pt.X, pt.Y);
		}
		
		public bool Contains(BBRectangleF rect) {
			return X <= rect.X && rect.X + rect.Width <= X + Width &&
			       Y <= rect.Y && rect.Y + rect.Height <= Y + Height;
		}
		
		public bool IntersectsWith(BBRectangleF rect) {
			return rect.X < X + Width && X < rect.X + rect.Width &&
			       rect.Y < Y + Height && Y < rect.Y + rect.Height;
		}
		
		public void Intersect(BBRectangleF rect) {
			this = Intersect(rect, this);
		}
		
		public static BBRectangleF Intersect(BBRectangleF a, BBRectangleF b) {
			float x1 = Math.Max(a.X, b.X);
			float x2 = Math.Min(a.X + a.Width, b.X + b.Width);
			float y1 = Math.Max(a.Y, b.Y);
			float y2 = Math.Min(a.Y + a.Height, b.Y + b.Height);
			if (x2 >= x1 && y2 >= y1)
				return new BBRectangleF(x1, y1, x2 - x1, y2 - y1);
			return Empty;
		}
		
		/// <summary>The smallest rectangle holding both; an empty one still counts by its corners.</summary>
		public static BBRectangleF Union(BBRectangleF a, BBRectangleF b) {
			float x1 = Math.Min(a.X, b.X);
			float x2 = Math.Max(a.X + a.Width, b.X + b.Width);
			float y1 = Math.Min(a.Y, b.Y);
			float y2 = Math.Max(a.Y + a.Height, b.Y + b.Height);
			return new BBRectangleF(x1, y1, x2 - x1, y2 - y1);
		}
		
		/// <summary>Grows each side by x and y (Width by 2x, Height by 2y); negatives shrink.</summary>
		public void Inflate(float x, float y) {
			X      -= x;
			Y      -= y;
			Width  += 2f * x;
			Height += 2f * y;
		}
		
		public void Inflate(BBSizeF size) {
			Inflate(size.Width, size.Height);
		}
		
		/// <summary>
		/// Inflate that does not turn the rectangle inside out: when shrinking would make Width or
		/// Height negative, nothing changes and false is returned.
		/// </summary>
		public bool TryInflate(float x, float y) {
			if (Width + 2f * x < 0f || Height + 2f * y < 0f)
				return false;
			Inflate(x, y);
			return true;
		}
		
		/// <summary>Each value cut to an int, as Rectangle.Truncate.</summary>
		public BBRectangle Truncate() {
			return BBRectangle.Truncate(this);
		}
		
		public static BBRectangleF Inflate(BBRectangleF rect, float x, float y) {
			rect.Inflate(x, y);
			return rect;
		}
		
		public void Offset(float x, float y) {
			X += x;
			Y += y;
		}
		
		/// <summary>Scales position and size alike, as a change of unit does.</summary>
		public static BBRectangleF Scale(BBRectangleF rect, float factor) {
			return Scale(rect, factor, factor);
		}
		
		public static BBRectangleF Scale(BBRectangleF rect, float factorX, float factorY) {
			return new BBRectangleF(rect.X * factorX, rect.Y * factorY, rect.Width * factorX, rect.Height * factorY);
		}
		
		/// <summary>
		/// How far two rectangles are apart: the sum of the distances between their left, top,
		/// right and bottom edges (0 for equal rectangles).
		/// </summary>
		public static float Differnce(BBRectangleF a, BBRectangleF b) {
			return Math.Abs(a.Left - b.Left) + Math.Abs(a.Top - b.Top) + Math.Abs(a.Right - b.Right) + Math.Abs(a.Bottom - b.Bottom);
		}
		
		/// <summary>The axis-aligned box around the points; Empty for none.</summary>
		public static BBRectangleF FindBoundingBox(IEnumerable<BBPointF> pPoints) {
			if (pPoints == null)
				return Empty;
			bool any = false;
			float minX = 0f, minY = 0f, maxX = 0f, maxY = 0f;
			foreach (BBPointF p in pPoints) {
				if (!any) {
					minX = maxX = p.X;
					minY = maxY = p.Y;
					any = true;
					continue;
				}
				minX = Math.Min(minX, p.X);
				minY = Math.Min(minY, p.Y);
				maxX = Math.Max(maxX, p.X);
				maxY = Math.Max(maxY, p.Y);
			}
			return any ? FromLTRB(minX, minY, maxX, maxY) : Empty;
		}
		
		/// <summary>
		/// True when 4 points (or 5 whose last repeats the first) are the corners of an
		/// axis-aligned rectangle in order, starting along either axis (compared with BBMath's
		/// tolerance).
		/// </summary>
		public static bool IsRectangle(IList<BBPointF> pPoints) {
			if (pPoints == null)
				return false;
			if (pPoints.Count == 5) {
				if (!BBMath.Equals(pPoints[0].X, pPoints[4].X) || !BBMath.Equals(pPoints[0].Y, pPoints[4].Y))
					return false;
			}
			else if (pPoints.Count != 4) {
				return false;
			}
			return BBMath.IsRecangle(pPoints[0].X, pPoints[0].Y, pPoints[1].X, pPoints[1].Y,
			                         pPoints[2].X, pPoints[2].Y, pPoints[3].X, pPoints[3].Y);
		}
		
		public static implicit operator BBRectangleF(BBRectangle r) {
			return new BBRectangleF(r.X, r.Y, r.Width, r.Height);
		}
		
		public static bool operator ==(BBRectangleF left, BBRectangleF right) {
			return left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
		}
		
		public static bool operator !=(BBRectangleF left, BBRectangleF right) {
			return !(left == right);
		}
		
		public override bool Equals(Object obj) {
			return obj is BBRectangleF && this == (BBRectangleF)obj;
		}
		
		public override int GetHashCode() {
			int hash = 17;
			hash = hash * 23 + X.GetHashCode();
			hash = hash * 23 + Y.GetHashCode();
			hash = hash * 23 + Width.GetHashCode();
			hash = hash * 23 + Height.GetHashCode();
			return hash;
		}
		
		public override string ToString() {
			return string.Format("{{X={0},Y={1},Width={2},Height={3}}}", X, Y, Width, Height);
		}
	}
}
