/*
 * Reads a face of a shell, which is its surface, optional trimming domain and tolerance, and its
 * loops, and serves those loops to meshing. GetGraphicsData hands the face itself to
 * Surface.AddToMesh together with the flip choice. The loop methods walk the loops with a
 * tolerance of Tolerance / 10 and with the granularity of the shell's context divided by 20. The
 * parent shell must be set through SetParentShell before these calls, because they and the
 * Tolerance fallback all go through Shell.
 */
using System.Collections.Generic;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;
using Mirilix.NORTEVEX.PRC.Types.Surface;


namespace Mirilix.NORTEVEX.PRC.Types.Topology
{
    public class PRCTopoFace : APRCTopo
    {
        public PRCBaseTopology BaseTopology { get; private set; }

        public APRCSurface Surface { get; private set; }
        public bool SurfaceIsTrimmed { get; private set; }

        public BBVector2 DomainMin { get; private set; }
        public BBVector2 DomainMax { get; private set; }

        public uint LoopCount { get; private set; }
        public int OuterLoopIndex { get; private set; }
        public PRCTopoLoop[] Loops { get; private set; }
        private bool hasTolerance;
        private double tolerance;
        /// <summary>
        /// Falls back to the shell's tolerance only when the face stored none, so it needs Shell to
        /// be set. A face built by the surface-and-boundary constructor always uses its own value.
        /// </summary>
        public double Tolerance
        {
            get
            {
                if (hasTolerance)
                {
                    return tolerance;
                }
                else
                {
                    return Shell.getTolerance();
                }
            }
        }

        public PRCTopoShell Shell { get; private set; }

        public PRCTopoFace() : base(149, false)
        {
        }

        public PRCTopoFace(APRCSurface pSurface, PRCContentCompressedAnaFace pBoundary, double pTolerance) : base(149, false)
        {
            BaseTopology = null;
            Surface = pSurface;
            SurfaceIsTrimmed = pBoundary.IsTrimmed;
            hasTolerance = true;
            tolerance = pTolerance;
            LoopCount = (uint)pBoundary.TrimLoops.Length;
        }

        /// <summary>
        /// Reads in stream order: base topology, the surface pointer resolved to its concrete
        /// subtype, the trim flag, the domain corners only when trimmed, the tolerance flag and
        /// value, the loop count, the signed outer loop index, and then one loop per count with
        /// this face passed in.
        /// </summary>
        internal static PRCTopoFace Read(PRCReader reader, PRCTopoContext ctx, bool bCheckType = true)
        {
            if (bCheckType && reader.ReadUnsignedInteger() != 149)
            {
                return null;
            }


            reader.Indent("TopoFace");

            PRCTopoFace ret = new PRCTopoFace();

            ret.BaseTopology = PRCBaseTopology.Read(reader);

            ret.Surface = (PRCPtrSurface.Read(reader, ctx)).GetSubtype(ctx);

            ret.SurfaceIsTrimmed = reader.ReadBoolean("SurfaceIsTrimmed");

            if (ret.SurfaceIsTrimmed)
            {
                BBVector2 domainMin = new BBVector2();
                domainMin.X = reader.ReadDouble("DomainMinX");
                domainMin.Y = reader.ReadDouble("DomainMinY");

                ret.DomainMin = domainMin;

                BBVector2 domainMax = new BBVector2();
                domainMax.X = reader.ReadDouble("DomainMaxX");
                domainMax.Y = reader.ReadDouble("DomainMinY");

                ret.DomainMax = domainMax;
            }

            ret.hasTolerance = reader.ReadBoolean("HasTolerance");
            if (ret.hasTolerance)
            {
                ret.tolerance = reader.ReadDouble("Tolerance");
            }

            ret.LoopCount = reader.ReadUnsignedInteger("LoopCount");
            ret.OuterLoopIndex = reader.ReadInteger("OuterLoopIndex");

            List<PRCTopoLoop> loops = new List<PRCTopoLoop>();

            for (int x = 0; x < ret.LoopCount; ++x)
            {
                loops.Add(PRCPtrTopology.ReadLoop(reader, ctx, ret));
            }

            ret.Loops = loops.ToArray();

            reader.Dedent("TopoFace");

            return ret;
        }

        internal void SetParentShell(PRCTopoShell pShell)
        {
            Shell = pShell;
        }

        /// <summary>
        /// The flip default is true, so callers that omit it get the flipped winding.
        /// </summary>
        internal void GetGraphicsData(MeshInformation meshInfo, int meshIndex,bool flip = true)
        {
            Surface.AddToMesh(meshInfo, meshIndex, flip, this);
        }


        /// <summary>
        /// Returns one list of parameter-space points per loop, in loop order. For example,
        /// Tolerance 0.01 and Grandularity 0.2 pass 0.001 and 0.01 to each loop.
        /// </summary>
        internal List<List<BBVector3>> GetUVLoops()
        {
            List<List<BBVector3>> l = new List<List<BBVector3>>((int)LoopCount);

            for (int x = 0; x < LoopCount; ++x)
            {
                l.Add(Loops[x].GetUVPoints(Tolerance / 10, Shell.Connex.CyrariaData.Context.Grandularity / 20, Surface));
            }

            return l;
        }

        /// <summary>
        /// Follows the same walk as GetUVLoops, but each loop adds its points to the mesh and
        /// yields their indices, with coedge neighbours looked up in the context.
        /// </summary>
        internal List<List<int>> GetGraphicsIndecies(MeshInformation m)
        {
            List<List<int>> l = new List<List<int>>((int)LoopCount);

            for (int x = 0; x < LoopCount; ++x)
            {
                l.Add(Loops[x].GetGraphicsIndicies(m, Tolerance / 10, Shell.Connex.CyrariaData.Context.Grandularity / 20, Surface, Shell.Connex.CyrariaData.Context));
            }

            return l;
        }
        /// <summary>
        /// Gets the Positions Normals and UVs of a face`s loops
        /// </summary>
        /// <param name="m">the meshinformation</param>
        /// <param name="s">the surface</param>
        /// <param name="o">outparam, the points of the loops</param>
        /// <returns>false if a loop is not a uv loop!</returns>
        internal bool GetPNUVPoints(MeshInformation m, APRCSurface s, out List<List<PositionNormalUV>> o)
        {
            o = new List<List<PositionNormalUV>>((int)LoopCount);

            for (int x = 0; x < LoopCount; ++x)
            {

                
                // Stops at the first loop that is not a UV loop and returns false, leaving o
                // holding only the loops before it.
                if (!Loops[x].IsUVLoop)
                {
                    return false;
                }

                List<PositionNormalUV> l = Loops[x].GetPNUVPoints(m, Tolerance / 10, Shell.Connex.CyrariaData.Context.Grandularity / 20, s, Shell.Connex.CyrariaData.Context);
                o.Add(l);
            }

            return true;
        }
    }
}
