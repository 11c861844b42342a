// Stand-in for AutoCAD's Autodesk.AutoCAD.Geometry (acdbmgd.dll): AutoCAD is a host program and is not rebuilt.
// Only the members that the G20 add-ins call (points, collections, matrix identity and equality).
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
        public override string ToString() => $"({X},{Y},{Z})";
    }

    /// <summary>A 4x4 transformation matrix, row-major, acting on column vectors.</summary>
    public struct Matrix3d
    {
        private readonly double[] _m;
        public Matrix3d(double[] data) { if (data == null || data.Length != 16) throw new ArgumentException(nameof(data)); _m = (double[])data.Clone(); }
        private double[] M => _m ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        public static Matrix3d Identity => new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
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


    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public Point3d MinPoint { get; }
        public Point3d MaxPoint { get; }
    }

    public struct Extents2d
    {
        public Extents2d(Point2d min, Point2d max) { MinPoint = min; MaxPoint = max; }
        public Extents2d(double x1, double y1, double x2, double y2) : this(new Point2d(x1, y1), new Point2d(x2, y2)) { }
        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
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
