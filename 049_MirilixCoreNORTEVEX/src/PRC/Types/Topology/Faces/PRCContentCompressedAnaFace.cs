/*
 * Reads the content of a compressed analytic face: its shell orientation flag, an optional series
 * of trim loops, and for a torus face, an extra point. Trim loops are read one after another until
 * a loop whose Type equals APRCCompressedFace.EndLoop, and that loop is kept too. The torus point
 * is read only when the face is trimmed, is an anatorus, and every loop read reports IsVertexLoop.
 * The GetLoopPoints overloads then return one list per loop, in the order the loops were read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCContentCompressedAnaFace : APRCContentCompressedFace
    {
        public bool IsTrimmed { get; private set; }
        public PRCAnaFaceTrimLoop[] TrimLoops { get; private set; }
        public PRCCompressedPoint PointOnTorus { get; private set; }

        public PRCContentCompressedAnaFace()
        {
            this.IsTrimmed = false;
            this.TrimLoops = null;
            this.PointOnTorus = null;
        }

        internal static PRCContentCompressedAnaFace Read(PRC.PRCReader prcReader, Mirilix.Core.NORTEVEX.PRC.Types.Topology.TopoBodyData pBodyData, bool pIsAnatorus = false)
        {
            prcReader.Indent("ContentCompressedAnaFace");
            PRCContentCompressedAnaFace oFace = new PRCContentCompressedAnaFace();

            oFace.OrientationSurfaceWithShell = prcReader.ReadBoolean("OrientationSurfaceWithShell");
            oFace.IsTrimmed = prcReader.ReadBoolean("IsTrimmed");
            // Starts true only for trimmed anatorus faces, and any loop that is not a vertex loop
            // clears it.
            bool tIsVertexLoops = oFace.IsTrimmed & pIsAnatorus;

            List<PRCAnaFaceTrimLoop> tTrimLoops = new List<PRCAnaFaceTrimLoop>();
            // An untrimmed face reads no loops and ends with an empty TrimLoops array.
            while (oFace.IsTrimmed)
            {
                prcReader.WriteString("loop " + tTrimLoops.Count);
                // Each loop reads its own data from the stream, using the body data and this
                // face's orientation flag.
                PRCAnaFaceTrimLoop tLoop = PRCAnaFaceTrimLoop.Read(prcReader, pBodyData, oFace.OrientationSurfaceWithShell);
                tTrimLoops.Add(tLoop);
                tIsVertexLoops = tIsVertexLoops && tLoop.IsVertexLoop;
                if (tLoop.Type == APRCCompressedFace.EndLoop) // outer loop
                    break;
            }
            oFace.TrimLoops = tTrimLoops.ToArray();

            if (tIsVertexLoops)
            {
                prcReader.WriteString("TorusPoint");
                oFace.PointOnTorus = PRCCompressedPoint.Read(prcReader, pBodyData.CompressedTolerance);
            }

            prcReader.Dedent("ContentCompressedAnaFace");
            return oFace;
        }

        internal List<List<BBVector3>> GetLoopPoints()
        {
            List<List<BBVector3>> tPoints = new List<List<BBVector3>>(this.TrimLoops.Length);
            foreach (PRCAnaFaceTrimLoop tLoop in this.TrimLoops)
                tPoints.Add(tLoop.GetPoints());
            return tPoints;
        }

        /// <summary>
        /// Requires TrimLoops to be set by Read, since the parameterless constructor leaves it
        /// null. Each inner list holds the ints that the loop's GetPoints returns for pMeshInfo.
        /// </summary>
        internal List<List<int>> GetLoopPoints(NORTEVEX.Meshing.MeshInformation pMeshInfo)
        {
            List<List<int>> tPoints = new List<List<int>>(this.TrimLoops.Length);
            foreach (PRCAnaFaceTrimLoop tLoop in this.TrimLoops)
                tPoints.Add(tLoop.GetPoints(pMeshInfo));
            return tPoints;
        }
    }
}
