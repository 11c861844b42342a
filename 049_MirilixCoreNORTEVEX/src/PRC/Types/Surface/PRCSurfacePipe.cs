/*
 * Reads a pipe surface: type check, shared surface data, a transformation with its presence flag,
 * a UV parameterization with its swap flag, two curves resolved through the topology context, and
 * a radius. Only reading is implemented. Every geometry and meshing member throws
 * NotSupportedException, so a pipe can be loaded and inspected but any attempt to evaluate or mesh
 * a face on it throws.
 */
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Types.Curve;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    // not yet supported
    public class PRCSurfacePipe : APRCSurface
    {
        // properties
        public PRCSurfaceTransformation Transform { get; private set; }
        public PRCSurfaceUVParameterization UVParameterization { get; private set; }
        public APRCCurve CenterCurve { get; private set; }
        public APRCCurve OriginCurve { get; private set; }
        public double Radius { get; private set; }

        // ctor
        public PRCSurfacePipe()
            : base(85)
        { }

        // methods
        internal static PRCSurfacePipe Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true)
        {
            // read surface type
            if (pReadType)
            {
                // The type code sits inside the log label only; the comparison below is what
                // decides.
                var surfType = prcReader.ReadUnsignedInteger("PipeType( " + 85 + ")");
                if (surfType != 85)
                {
                    // A mismatched code returns null after the type value is consumed.
                    return null;
                }
            }

            // read sweep data
            var ret = new PRCSurfacePipe();
            prcReader.Indent("SurfacePipe");
            ret.ReadBase(prcReader);
            ret.Transform = PRCSurfaceTransformation.Read(prcReader, false);
            ret.UVParameterization = PRCSurfaceUVParameterization.Read(prcReader, true);
            // The two curve pointers are read in stream order, centre curve first and then origin
            // curve. Swapping these lines would exchange the curves.
            ret.CenterCurve = (PRCPtrCurve.Read(prcReader, pContext)).GetCurve(pContext);
            ret.OriginCurve = (PRCPtrCurve.Read(prcReader, pContext)).GetCurve(pContext);
            // Radius follows the two curves and is read last.
            ret.Radius = prcReader.ReadDouble("Radius");
            prcReader.Dedent("SurfacePipe");
            return ret;
        }
    
        internal override BBVector3 GetPoint(double pU, double pV)
        {
            // Throws for any parameters.
            throw new System.NotSupportedException();
        }

        internal override bool UIsPeriodic()
        {
            throw new System.NotSupportedException();
        }

        internal override bool VIsPeriodic()
        {
            throw new System.NotSupportedException();
        }

        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {
            throw new System.NotSupportedException();
        }

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            throw new System.NotSupportedException();
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            // Throws for any face, so meshing a face on a pipe surface throws out of this call.
            throw new System.NotSupportedException();
        }
    }
}
