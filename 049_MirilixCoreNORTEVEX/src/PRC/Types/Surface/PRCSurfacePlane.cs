/*
 * Models a plane as the local XY plane at z = 0, placed by a transformation. Read always reads a
 * transformation, with no presence flag, and a parameterization without a swap flag. It then
 * caches the rotated local z axis as the normal. Write emits the same fields in the same order.
 * GetPoint maps parameters through the parameterization and then the transformation, and
 * Parameterize undoes both. AddToMesh builds the plane frame from the trimming face's surface and
 * gives the face's loop points to PlaneBuilder.
 */
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    public class PRCSurfacePlane : APRCSurface
    {
        // fields
        private BBVector3 m_oNormal;

        // properties
        public PRCSurfaceTransformation Transformation { get; private set; }
        public PRCSurfaceUVParameterization Parameterization { get; private set; }

        // ctor
        public PRCSurfacePlane()
            : base(86)
        { }

        // methods
        internal static PRCSurfacePlane Read(PRCReader prcReader, bool pReadType = true)
        {
            // read surface type
            if (pReadType)
            {
                var surfType = prcReader.ReadUnsignedInteger("surfPlaneType");
                if (surfType != 86)
                {
                    // A mismatched code returns null after the type value is consumed.
                    return null;
                }
            }

            // read plane data
            prcReader.Indent("SurfacePlane");
            var ret = new PRCSurfacePlane();
            ret.ReadBase(prcReader);
            // The plane record has no presence flag, so ReadNoCheck always reads a transformation.
            // Write pairs this with WriteNoCheck, and using Read or Write for either side would
            // shift every later field by one boolean.
            ret.Transformation = PRCSurfaceTransformation.ReadNoCheck(prcReader, false);
            // Passing false means no swap flag is read, so swapUV stays false. Write likewise
            // passes false.
            ret.Parameterization = PRCSurfaceUVParameterization.Read(prcReader, false);

            // cache calculated normal
            ret.m_oNormal = ret.Transformation.RotateVector(new BBVector3(0.0, 0.0, 1.0));
            prcReader.Dedent("SurfacePlane");
            return ret;
        }

        internal void Write(PRCWriter pWriter)
        {
            // The type code is written unconditionally, so the matching reader must check the
            // type.
            pWriter.WriteUnsignedInteger(86);
            WriteBase(pWriter);
            Transformation.WriteNoCheck(pWriter);
            Parameterization.Write(pWriter, false);
        }

        /// <summary>
        /// Example: with U and V coefficients A = 1 and B = 0 and no transformation, (2,3) maps to
        /// the point (2,3,0).
        /// </summary>
        internal override BBVector3 GetPoint(double pU, double pV)
        {
            var uv = Parameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            return Transformation.TransformVector(new BBVector3(uv.X, uv.Y, 0.0));
        }

        internal override bool UIsPeriodic()
        {
            // A plane never wraps in either direction.
            return false;
        }

        internal override bool VIsPeriodic()
        {
            return false;
        }

        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {
            // The local z of the result is dropped below, so a point off the plane maps to the
            // parameters of its projection along the plane's local z axis.
            var pt = Transformation.InverseTransformVector(pPoint);
            var uv = Parameterization.EvaluateExplicitParameters(new BBVector2(pt.X, pt.Y));
            return uv;
        }

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            return m_oNormal;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            // The frame comes from the face's surface, not from this instance. If that surface is
            // not a PRCSurfacePlane, plane is null and the next line throws
            // NullReferenceException.
            var plane = pTrimmingFace.Surface as PRCSurfacePlane;
            var planeOrigin = plane.Transformation.TransformVector(BBVector3.Zero);
            var normal = plane.Transformation.RotateVector(BBVector3.UnitZ);
            var xaxis = plane.Transformation.RotateVector(BBVector3.UnitX);
            var yaxis = plane.Transformation.RotateVector(BBVector3.UnitY);
            // Tolerance and loop order come from the owning CyraRia context through Shell.Connex.
            var planeBuilder = new PlaneBuilder(normal, planeOrigin, xaxis, yaxis, pTrimmingFace.Shell.Connex.CyrariaData.Context.Tolerance, pOutwardFacingNormals, pTrimmingFace.Shell.Connex.CyrariaData.Context.OuterLoopFirst, true);
            // The loops are returned as indices into pMeshInfo, and PlaneBuilder triangulates them
            // in the plane frame built above.
            var points = pTrimmingFace.GetLoopPoints(pMeshInfo);
            planeBuilder.AddToMesh(pMeshInfo, points, pShaderIndex);
        }
    }
}
