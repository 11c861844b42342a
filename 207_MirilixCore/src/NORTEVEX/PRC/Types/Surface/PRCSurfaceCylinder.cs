/*
 * Reads a PRC cylinder surface of type 82 with its radius, and evaluates it in local space as a
 * circle of that radius in the XY plane swept along Z, with u as the angle and v as the height.
 * Results pass through the surface transformation, where positions are transformed and normals are
 * only rotated. AddToMesh gives CylinderBuilder the axis and origin in world space, together with
 * the trimming face's loop points.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    using Mirilix.Core.NORTEVEX.Meshing;
    using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
    using Mirilix.Core.NORTEVEX.PRC.Types.Tree;
    using System;

    public class PRCSurfaceCylinder : APRCSurface
    {
        #region Class Variables

        public static Int32 cylinderCount = 0;
        #endregion Class Variables

        #region Properties
        public PRCSurfaceTransformation Transformation { get; private set; }

        public PRCSurfaceUVParameterization Parameterization { get; private set; }

		public Double Radius { get; private set; }
		#endregion Properties

		#region Constructors
		public PRCSurfaceCylinder() : base(82) { }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// With pReadType true, which is the default, the type ID is read without a label and any
        /// value other than 82 returns null; after that come the base data, transformation,
        /// parameterization and radius, in stream order.
        /// </summary>
        internal static PRCSurfaceCylinder Read(PRCReader prcReader, Boolean pReadType = true)
        {
            if (pReadType)
            {
                uint uiTypeID = prcReader.ReadUnsignedInteger(null);
                if (uiTypeID != 82)
                {
                    return null;
                }
            }

            prcReader.Indent("SurfaceCylinder");
            var oSurface = new PRCSurfaceCylinder();
            oSurface.ReadBase(prcReader);
            oSurface.Transformation = PRCSurfaceTransformation.Read(prcReader, false);
            oSurface.Parameterization = PRCSurfaceUVParameterization.Read(prcReader);

            oSurface.Radius = prcReader.ReadDouble("Radius");
            prcReader.Dedent("SurfaceCylinder");
            return oSurface;
        }

        /// <summary>
        /// Adds this surface to the given Mesh.
        /// </summary>
        /// <param name="pMeshInfo">The Mesh to add this Surface to.</param>
        /// <param name="pShaderIndex">The shader index.</param>
        /// <param name="pOutwardFacingNormals"></param>
        /// <param name="pTrimmingFace"></param>
        internal override void AddToMesh(MeshInformation pMeshInfo,
                                         Int32 pShaderIndex,
                                         Boolean pOutwardFacingNormals,
                                         PRCTopoFace pTrimmingFace)
        {
            // The local origin and Z axis, carried into world space, become the cylinder's center
            // and axis direction.
            BBVector3 vCenter = Transformation.TransformVector(BBVector3.Zero);
            CylinderBuilder oBuider = new CylinderBuilder(
                Transformation.RotateVector(new BBVector3(0.0, 0.0, 1.0)),
                vCenter,
                pTrimmingFace,
                pOutwardFacingNormals,
                polarEndCap: false);
            // pTrimmingFace is dereferenced here and in the constructor call above, so it must not
            // be null.
            oBuider.AddToMesh(pMeshInfo, pTrimmingFace.GetLoopPoints(pMeshInfo), pShaderIndex);
        }

        internal override BBVector3 GetPoint(double pU, double pV)
        {
            BBVector2 oParameters = Parameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            BBVector3 x = new BBVector3((float)Radius, 0.0, 0.0);
            BBVector3 y = new BBVector3(0.0, (float)Radius, 0.0);
            BBVector3 z = new BBVector3(0.0, 0.0, 1.0);

            // Example: radius 2, u = π/2 and v = 3 give the local point (0, 2, 3) before the
            // transformation.
            BBVector3 oPoint = Math.Cos(oParameters.X) * x + Math.Sin(oParameters.X) * y + oParameters.Y * z;
            oPoint = Transformation.TransformVector(oPoint);
            return oPoint;
        }

        internal override bool UIsPeriodic()
        {
            return true;
        }

        internal override bool VIsPeriodic()
        {
            return false;
        }

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            BBVector2 Parameters = Parameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            // This is the unit radial direction at angle u; it does not depend on v or on Radius,
            // so it only needs rotating.
            BBVector3 oNormal = new BBVector3(Math.Cos(Parameters.X), Math.Sin(Parameters.X), 0);
            
            return Transformation.RotateVector(oNormal);
        }
        #endregion Methods
    }
}
