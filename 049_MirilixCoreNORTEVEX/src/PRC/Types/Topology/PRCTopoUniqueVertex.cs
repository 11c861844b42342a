namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
#if USING_BBU
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
#endif

    public class PRCTopoUniqueVertex : APRCTopo
    {
        public PRCBaseTopology BaseTopology { get; private set; }

        public BBVector3 Position { get; private set; }

        public bool HasTolerance { get; private set; }

        public double Tolerance { get; private set; }

        public PRCTopoUniqueVertex()
            : base(0x90, false)
        {

        }

        public PRCTopoUniqueVertex(BBVector3 pPosition)
            : base(0x90, false)
        {
            this.Position = pPosition;
            this.HasTolerance = false;
        }

        internal static PRCTopoUniqueVertex Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType)
            {
                uint type = prcReader.ReadUnsignedInteger();
                if (0x90 != type)
                {
                    return null;
                }
            }

            prcReader.Indent("TopoUniqueVertex");
            PRCTopoUniqueVertex oUniqueVertex = new PRCTopoUniqueVertex();

            oUniqueVertex.BaseTopology = PRCBaseTopology.Read(prcReader);

            oUniqueVertex.Position = prcReader.ReadPoint3D("Position");

            oUniqueVertex.HasTolerance = prcReader.ReadBoolean("HasTolerance");
            if (oUniqueVertex.HasTolerance)
            {
                oUniqueVertex.Tolerance = prcReader.ReadDouble("Tolerance");
            }

            prcReader.Dedent("TopoUniqueVertex");
            return oUniqueVertex;
        }
    }
}
