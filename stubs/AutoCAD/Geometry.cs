// Stand-in for AutoCAD's Autodesk.AutoCAD.Geometry (acdbmgd.dll): AutoCAD is a host program and is not rebuilt.
// Only the members that the AutoCAD add-ins call (points, collections, matrix identity and equality).
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public override string ToString() => $"({X},{Y})";
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public double[] ToArray() => new[] { X, Y, Z };
        public Point3d TransformBy(Matrix3d m) => new Point3d(
            m[0, 0] * X + m[0, 1] * Y + m[0, 2] * Z + m[0, 3],
            m[1, 0] * X + m[1, 1] * Y + m[1, 2] * Z + m[1, 3],
            m[2, 0] * X + m[2, 1] * Y + m[2, 2] * Z + m[2, 3]);
        public override string ToString() => $"({X},{Y},{Z})";
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public Vector3d GetNormal() { double l = Length; return l == 0 ? this : new Vector3d(X / l, Y / l, Z / l); }
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        /// <summary>Equal within the host's default tolerance (1e-10 on each coordinate).</summary>
        public bool IsEqualTo(Vector3d v) => Math.Abs(X - v.X) <= 1e-10 && Math.Abs(Y - v.Y) <= 1e-10 && Math.Abs(Z - v.Z) <= 1e-10;
        /// <summary>A unit vector at right angles, by the arbitrary axis rule: Y x this for a vector near the Z axis, else Z x this.</summary>
        public Vector3d GetPerpendicularVector() =>
            (Math.Abs(X) < 1.0 / 64 && Math.Abs(Y) < 1.0 / 64 ? YAxis.CrossProduct(this) : ZAxis.CrossProduct(this)).GetNormal();
        /// <summary>The vector turned by the matrix (its translation does not move a vector).</summary>
        public Vector3d TransformBy(Matrix3d m) => new Vector3d(
            m[0, 0] * X + m[0, 1] * Y + m[0, 2] * Z,
            m[1, 0] * X + m[1, 1] * Y + m[1, 2] * Z,
            m[2, 0] * X + m[2, 1] * Y + m[2, 2] * Z);
        public override string ToString() => $"({X},{Y},{Z})";
    }

    /// <summary>A 4x4 transformation matrix, row-major, acting on column vectors.</summary>
    public struct Matrix3d
    {
        private readonly double[] _m;
        public Matrix3d(double[] data) { if (data == null || data.Length != 16) throw new ArgumentException(nameof(data)); _m = (double[])data.Clone(); }
        private double[] M => _m ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        public static Matrix3d Identity => new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
        /// <summary>
        /// The matrix that takes the first coordinate system to the second: a point given in the first system's axes
        /// lands at the same coordinates in the second's. The first system's axes are orthonormal (its inverse is
        /// its transpose).
        /// </summary>
        public static Matrix3d AlignCoordinateSystem(Point3d fromOrigin, Vector3d fromXAxis, Vector3d fromYAxis, Vector3d fromZAxis,
            Point3d toOrigin, Vector3d toXAxis, Vector3d toYAxis, Vector3d toZAxis)
        {
            var from = new[] { fromXAxis, fromYAxis, fromZAxis };
            var to = new[] { toXAxis, toYAxis, toZAxis };
            var m = new double[16];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                {
                    double s = 0;
                    for (int k = 0; k < 3; k++) s += Axis(to[k], r) * Axis(from[k], c);
                    m[r * 4 + c] = s;
                }
            var fo = new[] { fromOrigin.X, fromOrigin.Y, fromOrigin.Z };
            var tt = new[] { toOrigin.X, toOrigin.Y, toOrigin.Z };
            for (int r = 0; r < 3; r++)
                m[r * 4 + 3] = tt[r] - (m[r * 4] * fo[0] + m[r * 4 + 1] * fo[1] + m[r * 4 + 2] * fo[2]);
            m[15] = 1;
            return new Matrix3d(m);
        }
        /// <summary>The rotation by the angle (radians, right hand) about the axis through the center.</summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            var u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            var m = new double[]
            {
                t * u.X * u.X + c, t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
                t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z - s * u.X, 0,
                t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c, 0,
                0, 0, 0, 1
            };
            for (int r = 0; r < 3; r++)
                m[r * 4 + 3] = (r == 0 ? center.X : r == 1 ? center.Y : center.Z) - (m[r * 4] * center.X + m[r * 4 + 1] * center.Y + m[r * 4 + 2] * center.Z);
            return new Matrix3d(m);
        }
        /// <summary>The plane's coordinate system in world terms: the normal is its Z axis, its X axis the arbitrary axis rule's.</summary>
        public static Matrix3d PlaneToWorld(Vector3d normal)
        {
            var z = normal.GetNormal();
            var x = z.GetPerpendicularVector();
            return AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, Point3d.Origin, x, z.CrossProduct(x), z);
        }
        /// <summary>The product: the right matrix acts first.</summary>
        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            var m = new double[16];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    for (int k = 0; k < 4; k++) m[r * 4 + c] += a[r, k] * b[k, c];
            return new Matrix3d(m);
        }
        private static double Axis(Vector3d v, int i) => i == 0 ? v.X : i == 1 ? v.Y : v.Z;
        /// <summary>The matrix's coordinate system: the origin is its translation column, the axes its first three columns.</summary>
        public CoordinateSystem3d CoordinateSystem3d => new CoordinateSystem3d(new Point3d(this[0, 3], this[1, 3], this[2, 3]),
            new Vector3d(this[0, 0], this[1, 0], this[2, 0]), new Vector3d(this[0, 1], this[1, 1], this[2, 1]), new Vector3d(this[0, 2], this[1, 2], this[2, 2]));
        /// <summary>An element, row by row (the translation is in column 3).</summary>
        public double this[int row, int column] => M[row * 4 + column];
        public bool Equals(Matrix3d o) { var a = M; var b = o.M; for (int i = 0; i < 16; i++) if (a[i] != b[i]) return false; return true; }
        public override bool Equals(object o) => o is Matrix3d m && Equals(m);
        public override int GetHashCode() { int h = 17; foreach (var d in M) h = h * 31 + d.GetHashCode(); return h; }
        public static bool operator ==(Matrix3d a, Matrix3d b) => a.Equals(b);
        public static bool operator !=(Matrix3d a, Matrix3d b) => !a.Equals(b);
        public override string ToString() => string.Join(",", M);
    }

    public struct Matrix2d { }

    /// <summary>The tolerances geometry is compared with; a new one holds the host's defaults.</summary>
    public class Tolerance
    {
        public Tolerance() : this(1e-12, 1e-10) { }
        public Tolerance(double equalVector, double equalPoint) { EqualVector = equalVector; EqualPoint = equalPoint; }
        public double EqualVector { get; }
        public double EqualPoint { get; }
    }


    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }
        /// <summary>Becomes the box around its eight corners moved by the matrix.</summary>
        public void TransformBy(Matrix3d m)
        {
            double[] lo = { double.MaxValue, double.MaxValue, double.MaxValue }, hi = { double.MinValue, double.MinValue, double.MinValue };
            for (int i = 0; i < 8; i++)
            {
                double[] p = new Point3d((i & 1) == 0 ? MinPoint.X : MaxPoint.X, (i & 2) == 0 ? MinPoint.Y : MaxPoint.Y, (i & 4) == 0 ? MinPoint.Z : MaxPoint.Z).TransformBy(m).ToArray();
                for (int k = 0; k < 3; k++) { lo[k] = Math.Min(lo[k], p[k]); hi[k] = Math.Max(hi[k], p[k]); }
            }
            MinPoint = new Point3d(lo[0], lo[1], lo[2]);
            MaxPoint = new Point3d(hi[0], hi[1], hi[2]);
        }
    }

    public struct Extents2d
    {
        public Extents2d(Point2d min, Point2d max) { MinPoint = min; MaxPoint = max; }
        public Extents2d(double x1, double y1, double x2, double y2) : this(new Point2d(x1, y1), new Point2d(x2, y2)) { }
        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
    }

    /// <summary>A plane through a point, spanned by two directions.</summary>
    public class Plane
    {
        public Plane(Point3d origin, Vector3d uAxis, Vector3d vAxis) { PointOnPlane = origin; Normal = uAxis.CrossProduct(vAxis).GetNormal(); }
        public Point3d PointOnPlane { get; }
        public Vector3d Normal { get; }
    }

    public class Point3dCollection : List<Point3d>
    {
        public Point3dCollection() { }
        public Point3dCollection(Point3d[] points) : base(points) { }
    }
    public class Vector3dCollection : List<Vector3d> { }
    public class IntegerCollection : List<int> { }
    public class Curve2dCollection : List<object> { }
}
