using System;
using System.Collections.Generic;

namespace Mirilix.Core.Graphics {
	/// <summary>
	/// A 2D affine transform [a b c d e f] = [M11 M12 M21 M22 M31(dx) M32(dy)], laid out as
	/// System.Drawing.Drawing2D.Matrix and PDF's cm operand: a point is a row vector,
	/// x' = a·x + c·y + e, y' = b·x + d·y + f. A × B applies A first, then B, so
	/// Multiply(A, B), A * B and A.MultiplyAppend(B) all mean "A, then B", while
	/// A.MultiplyPrepend(B) means "B, then A". As with the GDI+ Matrix, Translate, Scale and
	/// Rotate prepend: the new step acts on points before the steps already in the matrix.
	/// It is a class, like the GDI+ Matrix: the instance methods change the matrix in place.
	/// </summary>
	public class BBMatrix {
		
		private float m_fM11, m_fM12, m_fM21, m_fM22, m_fDx, m_fDy;
		
		public BBMatrix() : this(1f, 0f, 0f, 1f, 0f, 0f) {
		}
		
		/// <summary>
		/// The elements a, b, c, d, e, f (M11, M12, M21, M22, dx, dy). The parameters are named
		/// _1.._6 because callers pass them by those names.
		/// </summary>
		public BBMatrix(float _1, float _2, float _3, float _4, float _5, float _6) {
			m_fM11 = _1;
			m_fM12 = _2;
			m_fM21 = _3;
			m_fM22 = _4;
			m_fDx  = _5;
			m_fDy  = _6;
		}
		
		/// <summary>The six elements in the order of Elements; ArgumentException for fewer.</summary>
		public BBMatrix(float[] elements) {
			if (elements == null || elements.Length < 6)
				throw new ArgumentException("A matrix needs six elements.", "elements");
			m_fM11 = elements[0];
			m_fM12 = elements[1];
			m_fM21 = elements[2];
			m_fM22 = elements[3];
			m_fDx  = elements[4];
			m_fDy  = elements[5];
		}
		
		public BBMatrix(BBMatrix other) : this(other.m_fM11, other.m_fM12, other.m_fM21, other.m_fM22, other.m_fDx, other.m_fDy) {
		}
		
		/// <summary>
		/// Maps rect onto the parallelogram of plgpts, as the GDI+ Matrix(RectangleF, PointF[])
		/// does: the rect's (X, Y) corner goes to plgpts[0], (Right, Y) to plgpts[1] and
		/// (X, Bottom) to plgpts[2].
		/// </summary>
		public BBMatrix(BBRectangleF rect, BBPointF[] plgpts) {
			if (plgpts == null || plgpts.Length != 3)
				throw new ArgumentException("Three destination points are needed.", "plgpts");
			if (rect.Width == 0f || rect.Height == 0f)
				throw new ArgumentException("The source rectangle has no area.", "rect");
			float sx = 1f / rect.Width;
			float sy = 1f / rect.Height;
			m_fM11 = (plgpts[1].X - plgpts[0].X) * sx;
			m_fM12 = (plgpts[1].Y - plgpts[0].Y) * sx;
			m_fM21 = (plgpts[2].X - plgpts[0].X) * sy;
			m_fM22 = (plgpts[2].Y - plgpts[0].Y) * sy;
			m_fDx  = plgpts[0].X - m_fM11 * rect.X - m_fM21 * rect.Y;
			m_fDy  = plgpts[0].Y - m_fM12 * rect.X - m_fM22 * rect.Y;
		}
		
		/// <summary>Maps the source rectangle onto the destination one (scale, then move).</summary>
		public BBMatrix(BBRectangleF rect, BBRectangleF dest)
			: this(rect, new[] { new BBPointF(dest.X, dest.Y), new BBPointF(dest.Right, dest.Y), new BBPointF(dest.X, dest.Bottom) }) {
		}
		
		/// <summary>A new identity matrix each time, so changing it changes no one else's.</summary>
		public static BBMatrix Identity {
			get { return new BBMatrix(); }
		}
		
		public float M11 { get { return m_fM11; } set { m_fM11 = value; } }
		public float M12 { get { return m_fM12; } set { m_fM12 = value; } }
		public float M21 { get { return m_fM21; } set { m_fM21 = value; } }
		public float M22 { get { return m_fM22; } set { m_fM22 = value; } }
		public float M31 { get { return m_fDx; } set { m_fDx = value; } }
		public float M32 { get { return m_fDy; } set { m_fDy = value; } }
		public float OffsetX { get { return m_fDx; } set { m_fDx = value; } }
		public float OffsetY { get { return m_fDy; } set { m_fDy = value; } }
		
		/// <summary>The translation part (dx, dy); setting it keeps the rest.</summary>
		public BBPointF TranslationVector {
			get { return new BBPointF(m_fDx, m_fDy); }
			set { m_fDx = value.X; m_fDy = value.Y; }
		}
		
		/// <summary>
		/// How much the matrix stretches each axis: the lengths of the transformed x and y unit
		/// vectors. A rotation by any angle with scale 2 gives (2, 2).
		/// </summary>
		public BBPointF ScaleVector {
			get {
				return new BBPointF((float)Math.Sqrt(m_fM11 * m_fM11 + m_fM12 * m_fM12),
				                    (float)Math.Sqrt(m_fM21 * m_fM21 + m_fM22 * m_fM22));
			}
		}
		
		/// <summary>
		/// The length a radius (or line width) gets under this matrix: radius times the square
		/// root of |determinant|, exact for uniform scales and rotations (scale 10 maps 0.04 to 0.4)
		/// and the mean for non-uniform ones.
		/// </summary>
		public float MapRadius(float radius) {
			return radius * (float)Math.Sqrt(Math.Abs(Determinant));
		}
		
		/// <summary>A new array [M11, M12, M21, M22, dx, dy] each time.</summary>
		public float[] Elements {
			get { return new[] { m_fM11, m_fM12, m_fM21, m_fM22, m_fDx, m_fDy }; }
		}
		
		/// <summary>Element i of Elements (0..5); IndexOutOfRangeException otherwise.</summary>
		public float this[int index] {
			get {
				switch (index) {
					case 0: return m_fM11;
					case 1: return m_fM12;
					case 2: return m_fM21;
					case 3: return m_fM22;
					case 4: return m_fDx;
					case 5: return m_fDy;
					default: throw new IndexOutOfRangeException();
				}
			}
			set {
				switch (index) {
					case 0: m_fM11 = value; break;
					case 1: m_fM12 = value; break;
					case 2: m_fM21 = value; break;
					case 3: m_fM22 = value; break;
					case 4: m_fDx  = value; break;
					case 5: m_fDy  = value; break;
					default: throw new IndexOutOfRangeException();
				}
			}
		}
		
		public bool IsIdentity {
			get { return m_fM11 == 1f && m_fM12 == 0f && m_fM21 == 0f && m_fM22 == 1f && m_fDx == 0f && m_fDy == 0f; }
		}
		
		/// <summary>Identity within BBMath's tolerance in every element.</summary>
		public bool IsCloseToIdentity {
			get {
				return BBMath.Equals(m_fM11, 1f) && BBMath.IsZero(m_fM12) && BBMath.IsZero(m_fM21) &&
				       BBMath.Equals(m_fM22, 1f) && BBMath.IsZero(m_fDx) && BBMath.IsZero(m_fDy);
			}
		}
		
		private float Determinant {
			get { return m_fM11 * m_fM22 - m_fM12 * m_fM21; }
		}
		
		public BBMatrix Clone() {
			return new BBMatrix(this);
		}
		
		private void Set(float m11, float m12, float m21, float m22, float dx, float dy) {
			m_fM11 = m11;
			m_fM12 = m12;
			m_fM21 = m21;
			m_fM22 = m22;
			m_fDx  = dx;
			m_fDy  = dy;
		}
		
		private void SetProduct(BBMatrix a, BBMatrix b) {
			Set(a.m_fM11 * b.m_fM11 + a.m_fM12 * b.m_fM21,
			    a.m_fM11 * b.m_fM12 + a.m_fM12 * b.m_fM22,
			    a.m_fM21 * b.m_fM11 + a.m_fM22 * b.m_fM21,
			    a.m_fM21 * b.m_fM12 + a.m_fM22 * b.m_fM22,
			    a.m_fDx * b.m_fM11 + a.m_fDy * b.m_fM21 + b.m_fDx,
			    a.m_fDx * b.m_fM12 + a.m_fDy * b.m_fM22 + b.m_fDy);
		}
		
		/// <summary>A × B as a new matrix: A's step first, then B's.</summary>
		public static BBMatrix Multiply(BBMatrix a, BBMatrix b) {
			BBMatrix result = new BBMatrix();
			result.SetProduct(a, b);
			return result;
		}
		
		public static BBMatrix operator *(BBMatrix a, BBMatrix b) {
			return Multiply(a, b);
		}
		
		/// <summary>this = this × m: m acts after the steps already here.</summary>
		public void MultiplyAppend(BBMatrix m) {
			SetProduct(this, m);
		}
		
		/// <summary>this = m × this: m acts before the steps already here.</summary>
		public void MultiplyPrepend(BBMatrix m) {
			SetProduct(m, this);
		}
		
		/// <summary>Prepends, as the GDI+ Matrix.Multiply(m) does.</summary>
		public void Multiply(BBMatrix m) {
			MultiplyPrepend(m);
		}
		
		public void Translate(float dx, float dy) {
			MultiplyPrepend(Translation(dx, dy));
		}
		
		public void Scale(float sx, float sy) {
			MultiplyPrepend(Scaling(sx, sy));
		}
		
		/// <summary>Prepends a rotation by the angle in degrees (positive turns x towards y).</summary>
		public void Rotate(float degrees) {
			MultiplyPrepend(Rotation(degrees));
		}
		
		/// <summary>Prepends a rotation by degrees about the given point.</summary>
		public void RotateAt(float degrees, BBPointF point) {
			BBMatrix m = Translation(-point.X, -point.Y);
			m.MultiplyAppend(Rotation(degrees));
			m.MultiplyAppend(Translation(point.X, point.Y));
			MultiplyPrepend(m);
		}
		
		/// <summary>
		/// Inverts in place. A singular matrix (determinant 0) throws InvalidOperationException
		/// and stays as it is.
		/// </summary>
		public void Invert() {
			float det = Determinant;
			if (det == 0f)
				throw new InvalidOperationException("The matrix is not invertible.");
			float m11 =  m_fM22 / det;
			float m12 = -m_fM12 / det;
			float m21 = -m_fM21 / det;
			float m22 =  m_fM11 / det;
			float dx  = -(m_fDx * m11 + m_fDy * m21);
			float dy  = -(m_fDx * m12 + m_fDy * m22);
			Set(m11, m12, m21, m22, dx, dy);
		}
		
		/// <summary>The inverse as a new matrix; m itself is left alone.</summary>
		public static BBMatrix Invert(BBMatrix m) {
			BBMatrix result = new BBMatrix(m);
			result.Invert();
			return result;
		}
		
		public static BBMatrix Translation(float dx, float dy) {
			return new BBMatrix(1f, 0f, 0f, 1f, dx, dy);
		}
		
		public static BBMatrix Translation(BBPointF offset) {
			return Translation(offset.X, offset.Y);
		}
		
		public static BBMatrix Scaling(float scale) {
			return Scaling(scale, scale);
		}
		
		public static BBMatrix Scaling(float sx, float sy) {
			return new BBMatrix(sx, 0f, 0f, sy, 0f, 0f);
		}
		
		/// <summary>
		/// Rotation by degrees. Quarter turns are exact (Rotation(90) is [0 1 -1 0 0 0]), so page
		/// rotations leave no float noise.
		/// </summary>
		public static BBMatrix Rotation(float degrees) {
			double d = degrees % 360.0;
			if (d < 0) d += 360.0;
			float cos, sin;
			if (d == 0.0)        { cos =  1f; sin =  0f; }
			else if (d == 90.0)  { cos =  0f; sin =  1f; }
			else if (d == 180.0) { cos = -1f; sin =  0f; }
			else if (d == 270.0) { cos =  0f; sin = -1f; }
			else {
				double r = d * Math.PI / 180.0;
				cos = (float)Math.Cos(r);
				sin = (float)Math.Sin(r);
			}
			return new BBMatrix(cos, sin, -sin, cos, 0f, 0f);
		}
		
		public BBPointF TransformPoint(BBPointF p) {
			return new BBPointF(p.X * m_fM11 + p.Y * m_fM21 + m_fDx, p.X * m_fM12 + p.Y * m_fM22 + m_fDy);
		}
		
		public BBPointF TransformPoint(float x, float y) {
			return TransformPoint(new BBPointF(x, y));
		}
		
		public static BBPointF TransformPoint(BBMatrix m, BBPointF p) {
			return m.TransformPoint(p);
		}
		
		/// <summary>Transforms the points in place.</summary>
		public void TransformPoints(BBPointF[] pts) {
			if (pts == null)
				return;
			for (int i = 0; i < pts.Length; i++)
				pts[i] = TransformPoint(pts[i]);
		}
		
		/// <summary>Transforms integer points in place, rounding to the nearest integer (as GDI+ does).</summary>
		public void TransformPoints(BBPoint[] pts) {
			if (pts == null)
				return;
			for (int i = 0; i < pts.Length; i++) {
				BBPointF p = TransformPoint(pts[i].X, pts[i].Y);
				pts[i] = new BBPoint((int)Math.Round(p.X), (int)Math.Round(p.Y));
			}
		}
		
		public void TransformPoints(IList<BBPointF> pts) {
			if (pts == null)
				return;
			for (int i = 0; i < pts.Count; i++)
				pts[i] = TransformPoint(pts[i]);
		}
		
		public override bool Equals(Object obj) {
			BBMatrix other = obj as BBMatrix;
			return other != null &&
			       m_fM11 == other.m_fM11 && m_fM12 == other.m_fM12 && m_fM21 == other.m_fM21 &&
			       m_fM22 == other.m_fM22 && m_fDx == other.m_fDx && m_fDy == other.m_fDy;
		}
		
		public override int GetHashCode() {
			int hash = 17;
			hash = hash * 23 + m_fM11.GetHashCode();
			hash = hash * 23 + m_fM12.GetHashCode();
			hash = hash * 23 + m_fM21.GetHashCode();
			hash = hash * 23 + m_fM22.GetHashCode();
			hash = hash * 23 + m_fDx.GetHashCode();
			hash = hash * 23 + m_fDy.GetHashCode();
			return hash;
		}
		
		public override string ToString() {
			return string.Format("[{0} {1} {2} {3} {4} {5}]", m_fM11, m_fM12, m_fM21, m_fM22, m_fDx, m_fDy);
		}
	}
}
