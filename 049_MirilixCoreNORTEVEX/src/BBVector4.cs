using System;

namespace Mirilix.Core.NORTEVEX
{
    /// <summary>
    /// Four-component vector (a plane as normal X, Y, Z and distance W), with the members that BBPlane and
    /// the boolean ops' Hexadecatree use.
    /// </summary>
    public struct BBVector4
    {
        public double X;
        public double Y;
        public double Z;
        public double W;

        public static readonly BBVector4 MaxValue = new BBVector4(double.MaxValue, double.MaxValue, double.MaxValue, double.MaxValue);
        public static readonly BBVector4 MinValue = new BBVector4(double.MinValue, double.MinValue, double.MinValue, double.MinValue);

        public BBVector4(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static BBVector4 Minimize(BBVector4 a, BBVector4 b)
        {
            return new BBVector4(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z), Math.Min(a.W, b.W));
        }

        public static BBVector4 Maximize(BBVector4 a, BBVector4 b)
        {
            return new BBVector4(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z), Math.Max(a.W, b.W));
        }

        public static double Distance(BBVector4 a, BBVector4 b)
        {
            double dx = a.X - b.X, dy = a.Y - b.Y, dz = a.Z - b.Z, dw = a.W - b.W;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz + dw * dw);
        }

        public static BBVector4 operator +(BBVector4 a, BBVector4 b)
        {
            return new BBVector4(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W);
        }

        public static BBVector4 operator -(BBVector4 a, BBVector4 b)
        {
            return new BBVector4(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W);
        }

        public static BBVector4 operator /(BBVector4 a, double d)
        {
            return new BBVector4(a.X / d, a.Y / d, a.Z / d, a.W / d);
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ", " + Z + ", " + W + ")";
        }
    }
}
