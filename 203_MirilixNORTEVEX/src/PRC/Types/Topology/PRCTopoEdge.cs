/*
 * Reads a topological edge, which is its wire curve, optional start and end vertices and an
 * optional tolerance, and turns it into points for meshing. Missing vertices are filled from the
 * curve ends. GetVertices pins the sampled polyline to those end positions, so edges that share a
 * vertex produce equal end points. GetGraphicIndecies then adds each point to the mesh and returns
 * the indices in order.
 */
using System.Collections.Generic;
using Mirilix.NORTEVEX.Meshing;

namespace Mirilix.NORTEVEX.PRC.Types.Topology
{
    public class PRCTopoEdge : APRCTopo
    {
        public PRCTopoWireEdge Curve { get; private set; }
        public BBVector3 StartVertex { get; private set; }
        public BBVector3 EndVertex { get; private set; }
        public double? Tolerance { get; private set; }

        public PRCTopoEdge() : base(146, true)
        {
        }

        internal static PRCTopoEdge Read(PRCReader reader, PRCTopoContext ctx, bool bCheckType = true)
        {
            if (bCheckType && reader.ReadUnsignedInteger("edge type") != 146)
            {
                return null;
            }

            reader.Indent("TopoEdge");

            PRCTopoEdge ColIn = new PRCTopoEdge();

            // The wire edge is read without its type code. The two vertex pointers and then the
            // tolerance flag follow, in that order.
            ColIn.Curve = PRCTopoWireEdge.Read(reader, ctx, false);

            APRCTopo first = PRCPtrTopology.Read(reader, ctx);
            APRCTopo second = PRCPtrTopology.Read(reader, ctx);

            bool hasTolerance = reader.ReadBoolean("HasTolerance");
            if (hasTolerance)
            {
                ColIn.Tolerance = reader.ReadDouble("Tolerance");
            }


            // A null pointer means no vertex was stored, so that end comes from the curve. Any
            // non-null pointer that is not a unique vertex is cast as a multiple vertex.
            if (first != null)
            {
                if (first is PRCTopoUniqueVertex)
                {
                    ColIn.StartVertex = ((PRCTopoUniqueVertex)first).Position;
                }
                else
                {
                    ColIn.StartVertex = ((PRCTopoMultipleVertex)first).Position;
                }
            }
            else
            {
                ColIn.StartVertex = ColIn.Curve.StartPos();
            }

            if (second != null)
            {
                if (second is PRCTopoUniqueVertex)
                {
                    ColIn.EndVertex = ((PRCTopoUniqueVertex)second).Position;
                }
                else
                {
                    ColIn.EndVertex = ((PRCTopoMultipleVertex)second).Position;
                }
            }
            else
            {
                ColIn.EndVertex = ColIn.Curve.EndPos();
            }

            reader.WriteString("StartVertex: "+ ColIn.StartVertex);
            reader.WriteString("EndVertex: "+ ColIn.EndVertex);

            reader.Dedent("TopoEdge");

            return ColIn;
        }

        //return the vertecis of the curve
        internal List<BBVector3> GetVertices(double surfE, double maxLen)
        {
            // When present, the edge's own tolerance replaces the surface tolerance passed in.
            double e = surfE;
            if (Tolerance != null)
            {
                e = Tolerance.Value;
            }

            List<BBVector3> ret = Curve.GetVertices(e, maxLen);

            // An empty sample list becomes the straight segment [StartVertex, EndVertex].
            // Otherwise the first and last samples are overwritten, so a one-point list ends up
            // holding only EndVertex.
            if (ret.Count == 0)
            {
                ret = new List<BBVector3>(2);
                ret.Add(StartVertex);
                ret.Add(EndVertex);
                return ret;
            }

            ret[0] = StartVertex;
            ret[ret.Count - 1] = EndVertex;

            return ret;
        }

        //get the index of the verecies
        internal List<int> GetGraphicIndecies(MeshInformation vertices, double surfE, double maxLen)
        {
            List<int> ret = new List<int>();
            List<BBVector3> verts = GetVertices(surfE, maxLen);
            for (int i = 0; i < verts.Count; ++i)
            {
                ret.Add(vertices.AddVertex(verts[i]));
            }
            return ret;
        }
    }
}
