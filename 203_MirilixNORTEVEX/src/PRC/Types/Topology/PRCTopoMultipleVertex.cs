/*
 * Reads a vertex stored as several points and keeps their average as its single Position, which
 * edges use for their end points.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Topology
{
    public class PRCTopoMultipleVertex : APRCTopo
    {
        public Mirilix.NORTEVEX.PRC.Content.Data.PRCBaseTopology BaseTopology { get; private set; }
        public BBVector3 Position { get; private set; }

        public PRCTopoMultipleVertex() : base(143, false)
        {
        }

        /// <summary>
        /// Returns null when the type code is checked and is not 143.
        /// </summary>
        internal static PRCTopoMultipleVertex Read(PRCReader reader, bool bCheckType = true)
        {
            if (bCheckType && reader.ReadUnsignedInteger("multiplevertextype") != 143)
            {
                return null;
            }

            reader.Indent("MultipleVertex");
            PRCTopoMultipleVertex multipleVertex = new PRCTopoMultipleVertex();
            multipleVertex.BaseTopology = Mirilix.NORTEVEX.PRC.Content.Data.PRCBaseTopology.Read(reader);

            // The points are summed and then scaled by the float reciprocal of the count. For
            // example, (0,0,0) and (2,4,0) sum to (2,4,0) and average to (1,2,0).
            uint points = reader.ReadUnsignedInteger("Point Count");
            BBVector3 p = BBVector3.Zero;
            for (int x = 0; x < points; ++x)
            {
                p += reader.ReadPoint3D("points[" + x + "]");
            }

            multipleVertex.Position = p * (1 / (float)points);

            reader.Dedent("MultipleVertex");

            return multipleVertex;
        }

        public override string ToString()
        {
            return "TopoMultipleVertex: " + Position;
        }
    }
}
