/*
 * Holds one crossing point of a curve record and is filled only by Read. Read takes the fields
 * from the reader in a fixed stream order: position, two UV pairs, tangent, parameter, scale and a
 * flag byte, all between one Indent/Dedent pair.
 */
using System;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Curve
{
    public class PRCCrossingPoint
    {
        public PRCVector3d Position { get; private set; }
        public UVPair UVSurface1 { get; private set; }
        public UVPair UVSurface2 { get; private set; }
        public PRCVector3d Tangent { get; private set; }
        public double Parameter { get; private set; }
        public double Scale { get; private set; }
        public byte Flags { get; private set; }

        internal static PRCCrossingPoint Read(PRCReader reader)
        {
            reader.Indent("CrossingPoint");
            PRCCrossingPoint cp = new PRCCrossingPoint();
            cp.Position = (PRCVector3d)PRCVector3d.Read(reader, "Position").Clone();
            double x = reader.ReadDouble("UVSurface1.X");
            double y = reader.ReadDouble("UVSurface1.Y");
            cp.UVSurface1 = new UVPair(x, y);
            x = reader.ReadDouble("UVSurface2.X");
            y = reader.ReadDouble("UVSurface2.Y");
            cp.UVSurface2 = new UVPair(x, y);
            cp.Tangent = (PRCVector3d)PRCVector3d.Read(reader, "Tangent").Clone();
            cp.Parameter = reader.ReadDouble("Parameter");
            cp.Scale = reader.ReadDouble("Scale");
            // Flags is read as a single character and kept as a raw byte; no bit in it is
            // interpreted here.
            cp.Flags = reader.ReadCharacter("Flags");
            reader.Dedent("CrossingPoint");
            return cp;
        }
    }
}
