/*
 * Reads a vertex as either a new point or a reference to an earlier one. A leading flag chooses
 * the path: when set, a compressed point is read and registered with the body data, in the iso
 * list when pIsoFace is true and the ana list otherwise, and its returned index is traced. When
 * clear, an index of ReferenceBitCount bits is read and the position is fetched through GetVertex.
 * New vertices are registered as they are read, which is how later reference indices can find
 * them.
 */
using System;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCCompressedVertex
    {
        public BBVector3 Position { get; private set; }
        public PRCCompressedVertex()
        {
            this.Position = BBVector3.Zero;
        }
        public PRCCompressedVertex(BBVector3 vector3)
        {
            this.Position = vector3;
        }

        internal static PRCCompressedVertex Read(PRC.PRCReader prcReader, Mirilix.Core.NORTEVEX.PRC.Types.Topology.TopoBodyData pBodyData, bool pIsoFace)
        {
            prcReader.Indent("CompressedVertex");
            PRCCompressedVertex tVertex = new PRCCompressedVertex();

            if (prcReader.ReadBoolean())
            {
                PRCCompressedPoint tPoint = PRCCompressedPoint.Read(prcReader, pBodyData.CompressedTolerance);
                tVertex.Position = tPoint.Position;
                int tIndex;
                if (pIsoFace)
                {
                   tIndex = pBodyData.AddIsoVertex(tVertex.Position);
                }
                else
                {
                   tIndex = pBodyData.AddAnaVertex(tVertex.Position);
                }
                prcReader.WriteString("NewVertex[" + tIndex + "]: " + tVertex.Position);
            }
            else
            {
                uint tVertexIndex = prcReader.ReadUnsignedIntegerWithVariableBitNumber(pBodyData.ReferenceBitCount, "Index");
                tVertex.Position = pBodyData.GetVertex(tVertexIndex);
                prcReader.WriteString("Vertex[" + tVertexIndex + "]: " + tVertex.Position);
            }
            prcReader.Dedent("CompressedVertex");
            return tVertex;
        }
    }
}
