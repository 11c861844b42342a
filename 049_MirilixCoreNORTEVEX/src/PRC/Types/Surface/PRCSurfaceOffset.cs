/*
 * Represents a surface lying a fixed distance from a base surface along that surface's normal.
 * Read reads a transformation with its presence flag, a UV parameterization with its swap flag,
 * the base surface resolved through the topology context, and the distance. Every evaluation
 * delegates to the base surface. Parameters go straight to it, and neither this surface's
 * transformation nor its parameterization is applied. AddToMesh adds nothing, so faces on this
 * surface produce no triangles.
 */
using System;
using System.Linq;

using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Types.Curve;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    public class PRCSurfaceOffset : APRCSurface
    {
        // properties
        public PRCSurfaceTransformation Transformation { get; private set; }
        public PRCSurfaceUVParameterization UVParameterization { get; private set; }
        public APRCSurface BaseSurface { get; private set; }
        public double OffsetDistance { get; private set; }

        // ctor
        public PRCSurfaceOffset()
            : base(84)
        { }

        // methods
        internal static PRCSurfaceOffset Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true)
        {
            // read surface type
            if (pReadType)
            {
                var surfType = prcReader.ReadUnsignedInteger("OffsetType( " + 84 + ")");
                if (surfType != 84)
                {
                    // A mismatched code returns null after the type value is consumed.
                    return null;
                }
            }

            // read offset data
            var ret = new PRCSurfaceOffset();
            prcReader.Indent("SurfaceOffset");
            ret.ReadBase(prcReader);
            ret.Transformation = PRCSurfaceTransformation.Read(prcReader, false);
            ret.UVParameterization = PRCSurfaceUVParameterization.Read(prcReader, true);
            // The pointer is resolved immediately through pContext, so BaseSurface is fixed once
            // Read returns.
            ret.BaseSurface = (PRCPtrSurface.Read(prcReader, pContext)).GetSurface(pContext);
            ret.OffsetDistance = prcReader.ReadDouble("OffsetDistance");
            prcReader.Dedent("SurfaceOffset");
            return ret;
        }

        /// <summary>
        /// Example: a base point of (1,0,0), a normal of (0,0,1) and OffsetDistance 2 give (1,0,2).
        /// A negative distance moves against the normal.
        /// </summary>
        internal override BBVector3 GetPoint(double pU, double pV)
        {
            // alg from appendix B: http://www.researchgate.net/publication/43911623_The_ISO_14739-1_file_format_for_product_manufacturing_information_Application_and_GD_T_usage

            // get base point
            var p = BaseSurface.GetPoint(pU, pV);

            // get normal
            var n = BaseSurface.GetNormal(pU, pV);

            // multiply by offset and add
            var result = p + n * OffsetDistance;
            return result;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, Boolean pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
        }
    
        internal override BBVector3 GetNormal(double pU, double pV)
        {
            // An offset taken along the normal is parallel to the base surface, so the base normal
            // is reused unchanged.
            return BaseSurface.GetNormal(pU, pV);
        }

        internal override bool UIsPeriodic()
        {
            // Periodicity follows the base surface, because the same parameters are passed
            // through.
            return BaseSurface.UIsPeriodic();
        }

        internal override bool VIsPeriodic()
        {
            return BaseSurface.VIsPeriodic();
        }

        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {
            // The point is handed to the base surface's projection as it is. The offset distance
            // is not removed first.
            return BaseSurface.Parameterize(pPoint);
        }
    }
}
