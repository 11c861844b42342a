/*
 * Reads a pipe surface record from a PRC stream into its parts. After an optional type-tag check,
 * Read takes the base data, a 3D surface transformation, a UV parameterization, two curve pointers
 * resolved through the topology context (the center curve first, then the origin curve), and
 * finally the radius. The properties are set only in Read.
 */
using System;
using Mirilix.PRC.Types.Topology;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Surface
{
    /// <summary>
    /// 3.7.6
    /// </summary>
    public class PRCSurfacePipe : APRCSurface
    {
        public PRCSurfaceTransformation Transform { get; private set; }

        public PRCSurfaceUVParameterization UVParameterization { get; private set; }

        public Curve.APRCCurve CenterCurve { get; private set; }

        public Curve.APRCCurve OriginCurve { get; private set; }

        public double Radius { get; private set; }

        public PRCSurfacePipe()
            : base(TypeID.PRC_TYPE_SURF_Pipe)
        { }

        /// <summary>
        /// Returns null without reading further when pReadType is true and the tag is not the pipe
        /// type; callers that have already consumed the tag pass false.
        /// </summary>
        internal static PRCSurfacePipe Read(PRCReader pReader, PRCTopoContext pTopoContext, bool pReadType = true)
        {
            if (pReadType && pReader.ReadUnsignedInteger("PipeType( " + (uint)TypeID.PRC_TYPE_SURF_Pipe + ")")
                != (uint)TypeID.PRC_TYPE_SURF_Pipe)
                return (null);

            PRCSurfacePipe mySurfacePipe = new PRCSurfacePipe();
            pReader.Indent("SurfacePipe");
            mySurfacePipe.ReadBase(pReader);

            mySurfacePipe.Transform = PRCSurfaceTransformation.Read(pReader, false);
            mySurfacePipe.UVParameterization = PRCSurfaceUVParameterization.Read(pReader, true);

            // Both curves are read as pointers and resolved at once; the stream order is fixed, so
            // swapping these two lines would give each property the other curve.
            mySurfacePipe.CenterCurve = Curve.PRCPtrCurve.Read(pReader, pTopoContext).GetCurve(pTopoContext);
            mySurfacePipe.OriginCurve = Curve.PRCPtrCurve.Read(pReader, pTopoContext).GetCurve(pTopoContext);

            // The radius follows the two curve pointers in the stream and closes the record before
            // the section is dedented.
            mySurfacePipe.Radius = pReader.ReadDouble("Radius");
            pReader.Dedent("SurfacePipe");
            return (mySurfacePipe);
        }

        internal override PRCVector3d GetPoint(double pU, double pV)
        {
            throw new NotImplementedException();
        }

        internal override bool UIsPeriodic()
        {
            throw new NotImplementedException();
        }

        internal override bool VIsPeriodic()
        {
            throw new NotImplementedException();
        }

        internal override UVPair Parameterize(PRCVector3d pPoint)
        {
            throw new NotImplementedException();
        }

        internal override PRCVector3d GetNormal(double pU, double pV)
        {
            throw new NotImplementedException();
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            throw new NotImplementedException();
        }
    }
}
