/*
 * Reads one vertex of a compressed shell and keeps the vertex lists in TopoBodyData in step with
 * the stream. A set flag means a new point follows: it is read at the body's compressed tolerance
 * and appended to the iso or analytic vertex list depending on pIsIso. A clear flag means only an
 * index is read and resolved through GetVertex. Because references name vertices added earlier,
 * vertices must be read in stream order.
 */
using System;

using Mirilix.PRC.PRCEnums;
using Mirilix.PRC.PRCEnums.Geom;
using Mirilix.PRC.PRCEnums.Graphics;
using Mirilix.PRC.Geom;
using Mirilix.PRC.PRCEnums.Topology;

namespace Mirilix.PRC.Types.Topology.Faces {
    public class PRCCompressedVertex {
        public PRCVector3d Position { get; private set; }

        /// <summary>
        /// Constructs a new instance of PRCCompressedVertex.
        /// </summary>
        public PRCCompressedVertex() {
            Position = PRCVector3d.Zero;
        }
        /// <summary>
        /// Constructs a new instance of PRCCompressedVertex based on a Vector3d.
        /// </summary>
        /// <param name="vector3">The Vector3d to use.</param>
        public PRCCompressedVertex(PRCVector3d vector3) {
            Position = vector3;
        }

        internal static PRCCompressedVertex Read(PRCReader reader, TopoBodyData pTopoData, Boolean pIsIso) {
            reader.Indent(@"CompressedVertex");
            PRCCompressedVertex lPRCVertex = new PRCCompressedVertex();
            var lPresenceOfVertexInShellFace = reader.ReadBoolean();
            if(lPresenceOfVertexInShellFace) {
                var lPRCVertexPoint = PRCCompressedPoint.Read(reader, pTopoData.CompressedTolerance);
                lPRCVertex.Position = lPRCVertexPoint.Position;
                int i;
                if(pIsIso) {
                    i = pTopoData.AddIsoVertex(lPRCVertex.Position);
                } else {
                    i = pTopoData.AddAnaVertex(lPRCVertex.Position);
                }
                reader.WriteString(@"NewVertex[" + i + "]: " + lPRCVertex.Position);
            } else {
                // we calculate the id of the face in the shell face referenced here
                var lIndex = reader.ReadUnsignedIntegerWithVariableBitNumber(pTopoData.ReferenceBitCount, @"Index");
                lPRCVertex.Position = pTopoData.GetVertex(lIndex);
                reader.WriteString(@"Vertex[" + lIndex + "]: " + lPRCVertex.Position);
            }

            reader.Dedent(@"CompressedVertex");
            return lPRCVertex;
        }
    }
}
