/*
 * Decodes an analytic compressed face from the PRC bit stream: an orientation flag, a trimmed
 * flag, then, for a trimmed face, trim loops read one after another until a loop of type 1 ends
 * the run. When the caller passes isIso and every loop read is a vertex loop, one extra compressed
 * point follows, decoded at the body's compressed tolerance. GetLoops then turns the loops into
 * point lists, or, given a mesh, index lists, one list per loop in read order.
 */
using Mirilix.NORTEVEX.Materialize;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Content.Graph.Style;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Types.Topology.Geometry;
using Mirilix.NORTEVEX.PRC.Types.Topology.Representation;
using Mirilix.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    public class APRCContentCompressedFace
    {
        public Boolean OrientationSurfaceWithShell { get; protected set; } //Logical

        public APRCContentCompressedFace()
        {
            OrientationSurfaceWithShell = false;
        }

    }

    public class PRCContentCompressedAnaFace : APRCContentCompressedFace
    {
        public Boolean IsTrimmed { get; private set; } //Logical
        public PRCAnaFaceTrimLoop[] TrimLoops { get; private set; } // (if isTrimmed) TrimLoop[]
        public PRCCompressedPoint PointOnTorus { get; private set; } // (if all have iso-edges) CompressedPoint

        public PRCContentCompressedAnaFace()
        {
            IsTrimmed = false;
            TrimLoops = null;
            PointOnTorus = null;
        }

        internal static PRCContentCompressedAnaFace Read(PRCReader read, TopoBodyData body, Boolean isIso = false)
        {
            read.Indent("ContentCompressedAnaFace");
            PRCContentCompressedAnaFace cbf = new PRCContentCompressedAnaFace();

            cbf.OrientationSurfaceWithShell = read.ReadBoolean("OrientationSurfaceWithShell");
            cbf.IsTrimmed = read.ReadBoolean("IsTrimmed");

            // Only a trimmed face can be vertex-only; the flag starts from isIso and any loop that
            // is not a vertex loop clears it.
            Boolean isVertexOnlyFace = cbf.IsTrimmed ? isIso : false;

            List<PRCAnaFaceTrimLoop> trimLoops = new List<PRCAnaFaceTrimLoop>();
            // The stream stores no loop count, so reading stops only at a type 1 loop; an
            // untrimmed face skips the loop and leaves TrimLoops an empty array rather than null.
            while (cbf.IsTrimmed)
            {
                read.WriteString("loop " + trimLoops.Count);
                var trimLoop = PRCAnaFaceTrimLoop.Read(read, body, cbf.OrientationSurfaceWithShell);
                trimLoops.Add(trimLoop);

                isVertexOnlyFace = isVertexOnlyFace && trimLoop.IsVertexLoop;

                if (trimLoop.Type == 1) break; // APRCAnaFaceTrimLoop is the last
            }
            cbf.TrimLoops = trimLoops.ToArray();

            // This point is present in the stream only in the vertex-only case, so reading it
            // otherwise would misalign everything after it.
            if (isVertexOnlyFace)
            {
                read.WriteString("TorusPoint");
                cbf.PointOnTorus = PRCCompressedPoint.Read(read, body.CompressedTolerance);
            }

            read.Dedent("ContentCompressedAnaFace"); return cbf;
        }

        internal List<List<BBVector3>> GetLoops()
        {
            List<List<BBVector3>> ret = new List<List<BBVector3>>(TrimLoops.Length);
            foreach (var item in TrimLoops)
            {
                ret.Add(item.GetPointList());
            }
            return ret;
        }

        internal List<List<Int32>> GetLoops(MeshInformation mesh)
        {
            List<List<Int32>> ret = new List<List<Int32>>(TrimLoops.Length);
            foreach (var item in TrimLoops)
            {
                ret.Add(item.GetIndexList(mesh));
            }
            return ret;
        }
    }
}
