/*
 * Reads a PRC cone surface of type 81 and evaluates it. In local space, u is the angle around the
 * Z axis, v is the height along it, and the radius grows linearly from BottomRadius with the
 * tangent of SemiAngle. GetPoint, GetNormal and Parameterize all pass through the UV
 * parameterization and the surface transformation, so local and world coordinates match, while
 * AddToMesh hands tessellation to ConeBuilder.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    using Mirilix.Core.NORTEVEX.Meshing;
    using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
    using Mirilix.Core.NORTEVEX.PRC.Types.Tree;
    using System;

    public class PRCSurfaceCone : APRCSurface
    {
        #region Properties
        public PRCSurfaceTransformation Transform { get; private set; }

        public PRCSurfaceUVParameterization UVParameterization { get; private set; }

        public double BottomRadius { get; private set; }

        public double SemiAngle { get; private set; }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Passes the type ID 81 that Read checks for.
        /// </summary>
        public PRCSurfaceCone() : base(81) { }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Reads the base data, transformation, UV parameterization, radius and semi-angle in that
        /// stream order; a wrong type ID returns null after the ID has been consumed.
        /// </summary>
        internal static APRCSurface Read(PRCReader prcReader, bool pReadType)
        {
            if (pReadType)
            {
                uint uiTypeID = prcReader.ReadUnsignedInteger("SurfaceConeType(" + 81.ToString() + ")");
                if (uiTypeID != 81)
                {
                    return null;
                }
            }
            prcReader.Indent("SurfaceCone");
            var oSurface = new PRCSurfaceCone();
            oSurface.ReadBase(prcReader);
            oSurface.Transform = PRCSurfaceTransformation.Read(prcReader, false);
            oSurface.UVParameterization = PRCSurfaceUVParameterization.Read(prcReader);

            oSurface.BottomRadius = prcReader.ReadDouble("Radius");
            oSurface.SemiAngle = prcReader.ReadDouble("SemiAngle");

            prcReader.Dedent("SurfaceCone");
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
                                         int pShaderIndex,
                                         bool pOutwardFacingNormals,
                                         PRCTopoFace pTrimmingFace)
        {
            // Both accesses dereference pTrimmingFace, so a null face throws before any mesh data
            // is added.
            _ = pTrimmingFace.Tolerance;
            _ = pTrimmingFace.Shell.Connex.CyrariaData.Context.Grandularity;

            var oConeBuilder = new ConeBuilder(SemiAngle, pTrimmingFace, pOutwardFacingNormals, false);
            oConeBuilder.AddToMesh(pMeshInfo, pTrimmingFace.GetLoopPoints(pMeshInfo), pShaderIndex);
        }


        internal override BBVector3 GetPoint(double pU, double pV)
        {
            BBVector2 Parameters = this.UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            // Example: BottomRadius 1, SemiAngle π/4 and v = 2 give a radius of 1 + 2·tan(π/4) =
            // 3; a negative radius places the point on the far side of the axis, past the apex.
            double dRadius = this.BottomRadius + (Parameters.Y * Math.Tan(this.SemiAngle));
            BBVector3 Point = new BBVector3(Math.Cos(Parameters.X) * dRadius, Math.Sin(Parameters.X) * dRadius, Parameters.Y);
            // Transformed as a position, while GetNormal only rotates.
            Point = this.Transform.TransformVector(Point);

            return Point;
        }

        internal override bool UIsPeriodic()
        {
            return true;
        }

        internal override bool VIsPeriodic()
        {
            return false;
        }

        /// <summary>
        /// Inverts GetPoint: U comes from the point's angle around Z in local space and V from its
        /// height along the cone's slant.
        /// </summary>
        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {

            BBVector3 TPoint = this.Transform.InverseTransformVector(pPoint);

            double dRadius = Math.Sqrt((TPoint.X * TPoint.X) + (TPoint.Y * TPoint.Y));
            // Acos only returns 0 to π, so the sign of Y picks the half. For example, local
            // (0,−2,0) gives acos(0) = π/2, and then 2π − π/2 = 3π/2. A point on the axis divides
            // by a zero radius and yields NaN.
            double dUVParam1 = Math.Acos(TPoint.X / dRadius);

            if (TPoint.Y < 0)
            {
                dUVParam1 = (2 * Math.PI) - dUVParam1;
            }

            // The radius is now measured from the bottom circle, in the same frame as the height.
            dRadius -= this.BottomRadius;

            // Z is the height of the point's projection onto the cone's line in its meridian
            // plane, so a point off the surface maps to its nearest surface point.
            double Z = ((dRadius * Math.Sin(this.SemiAngle)) + (TPoint.Z * Math.Cos(this.SemiAngle))) * Math.Cos(this.SemiAngle);


            // Mapped back through the explicit parameterization so the result is in the surface's
            // own (u, v), reversing GetPoint's first step.
            return this.UVParameterization.EvaluateExplicitParameters(new BBVector2(dUVParam1, Z));
        }
        #endregion Methods

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            BBVector2 Parameters = this.UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            BBVector3 normBase;

            // The sign of the local radius decides which way the base normal faces, so points past
            // the apex, where the radius is negative, get the opposite base normal.
            if ((this.BottomRadius + (Parameters.Y * Math.Tan(this.SemiAngle))) > 0)
            {
                // The base normal is tilted away from the Z axis by π/2 − SemiAngle with (0,−1,0)
                // as the axis argument, and is then turned around Z by u.
                normBase = BBVector3.RotateAxisAngle(new BBVector3(0.0, 0.0, -1.0), new BBVector3(0.0, -1.0, 0.0), (Math.PI / 2d) - this.SemiAngle);
            }
            else
            {
                normBase = BBVector3.RotateAxisAngle(new BBVector3(0.0, 0.0, 1.0), new BBVector3(0.0, -1.0, 0.0), (Math.PI / 2d) - this.SemiAngle);
            }

            normBase = BBVector3.RotateAxisAngle(normBase, new BBVector3(0.0, 0.0, 1.0), Parameters.X);

            // Only rotated, so the direction does not pick up the transformation's translation.
            return Transform.RotateVector(normBase);
        }
    }
}
