/*
 * Holds one topology vertex position with an optional tolerance and reads it from a PRC stream.
 * The record is read in order: an optional 144 type tag, the base topology data, a 3D point, a
 * flag, and the tolerance value only when the flag is set.
 */
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.Utilities;

namespace Mirilix.NORTEVEX.PRC.Types.Topology {
    public class PRCTopoUniqueVertex : APRCTopo {
        public PRCBaseTopology BaseTopology { get; private set; }
        public BBVector3 Position { get; private set; }
        public bool HasTolerance { get; private set; }
        public double Tolerance { get; private set; }
        public PRCTopoUniqueVertex()
            : base(144u, false) {
        }
        /// <summary>
        /// Builds a vertex in code with no tolerance; BaseTopology is left unset.
        /// </summary>
        public PRCTopoUniqueVertex(BBVector3 pPosition)
            : base(144u, false) {
            this.Position = pPosition;
            this.HasTolerance = false;
        }
        internal static PRCTopoUniqueVertex Read(PRCReader pReader, bool bReadType = true) {
            if (bReadType &&
                pReader.ReadUnsignedInteger() != 144u)
                return null;

            pReader.Indent("TopoUniqueVertex");
            PRCTopoUniqueVertex pPTVUV = new PRCTopoUniqueVertex();

            pPTVUV.BaseTopology = PRCBaseTopology.Read(pReader);
            pPTVUV.Position = pReader.ReadPoint3D("Position");
            pPTVUV.HasTolerance = pReader.ReadBoolean("HasTolerance");
            // When the flag is false no tolerance is read, and Tolerance keeps its default of 0.
            if (pPTVUV.HasTolerance) {
                pPTVUV.Tolerance = pReader.ReadDouble("Tolerance");
            }
            
            pReader.Dedent("TopoUniqueVertex");

            return pPTVUV;
        }
    }
}
