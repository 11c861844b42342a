namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
#if USING_BBU
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
#endif

    public class PRCTopoMultipleVertex : APRCTopo
    {
        public PRCBaseTopology BaseTopology { get; private set; }

        public BBVector3 Position { get; private set; }

        public PRCTopoMultipleVertex()
            : base(0x8f, false)
        {

        }

        internal static PRCTopoMultipleVertex Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType)
            {
                uint type = prcReader.ReadUnsignedInteger("multiplevertextype");
                if (0x8f != type)
                {
                    return null;
                }
            }

            prcReader.Indent("MultipleVertex");

            PRCTopoMultipleVertex oMultipleVertex = new PRCTopoMultipleVertex();
            oMultipleVertex.BaseTopology = PRCBaseTopology.Read(prcReader);

            uint m_uiPointCount = prcReader.ReadUnsignedInteger("Point Count");
            BBVector3 m_oPosition = BBVector3.Zero;
            for (int iPoint = 0; iPoint < m_uiPointCount; ++iPoint)
            {
                m_oPosition += prcReader.ReadPoint3D("points[" + iPoint + "]");
            }
            oMultipleVertex.Position = m_oPosition * (1.0f / m_uiPointCount);

            prcReader.Dedent("MultipleVertex");

            return oMultipleVertex;
        }

        public override string ToString()
        {
            return "TopoMultipleVertex: " + this.Position;
        }
    }
}
