/*
 * Models a cylinder surface read from a PRC stream and evaluates its points and normals. The
 * reader optionally checks type marker 82, then reads base data, transformation, UV
 * parameterization and radius in that order. Points use the parameterized u as an angle around
 * local Z and v as height along Z, then apply the transformation. Meshing passes the transformed
 * origin and Z axis to CylinderBuilder with the trimming face.
 */
using System;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
	public class PRCSurfaceCylinder : APRCSurface
	{
		public static int cylinderCount;

		public PRCSurfaceTransformation Transformation { get; private set; }

		public PRCSurfaceUVParameterization Parameterization { get; private set; }

		public double Radius { get; private set; }

		public PRCSurfaceCylinder() : base(82u)
		{
		}

		internal static PRCSurfaceCylinder ᐁ(PRCReader pReader, bool pReadTypeMarker = true)
		{
			// The marker is consumed even when it does not match, and null is returned.
			if (pReadTypeMarker && pReader.ReadUnsignedInteger(null) != 82u)
			{
				return null;
			}
			pReader.Indent("SurfaceCylinder");
			PRCSurfaceCylinder pRCSurfaceCylinder = new PRCSurfaceCylinder();
			pRCSurfaceCylinder.ReadBase(pReader);
			pRCSurfaceCylinder.Transformation = PRCSurfaceTransformation.ᐁ(pReader, false);
			pRCSurfaceCylinder.Parameterization = PRCSurfaceUVParameterization.ᐁ(pReader, true);
			pRCSurfaceCylinder.Radius = pReader.ReadDouble("Radius");
			pReader.Dedent("SurfaceCylinder");
			return pRCSurfaceCylinder;
		}

		internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
		{
			// Transforming the zero vector gives the cylinder's placed origin, while rotating
			// local Z gives its axis direction without translation.
			BBVector3 pTransformation = Transformation.TransformVector(BBVector3.Zero);
			BBVector3 pAxis = Transformation.RotateVector(new BBVector3(0.0, 0.0, 1.0));
			new CylinderBuilder(pAxis, pTransformation, pTrimmingFace, pOutwardFacingNormals, false).AddToMesh(pMeshInfo, pTrimmingFace.ᐁ(pMeshInfo), pShaderIndex);
		}

		internal override BBVector3 GetPoint(double pU, double pV)
		{
			BBVector2 bBVector = Parameterization.ᐁ(new BBVector2(pU, pV));
			BBVector3 a = new BBVector3((float)Radius, 0.0, 0.0);
			BBVector3 b = new BBVector3(0.0, (float)Radius, 0.0);
			BBVector3 b2 = new BBVector3(0.0, 0.0, 1.0);
			// With radius 2, angle 0 and height 3, the local point is (2, 0, 3).
			BBVector3 pPoint = Math.Cos(bBVector.X) * a + Math.Sin(bBVector.X) * b + bBVector.Y * b2;
			return Transformation.TransformVector(pPoint);
		}

		/// <summary>
		/// U is the angle, so it wraps around the circumference, while V is an open height.
		/// </summary>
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
			BBVector2 bBVector = Parameterization.ᐁ(new BBVector2(pU, pV));
			// The normal is the unit radial direction, unaffected by radius or height, and is only
			// rotated so translation cannot shift it.
			BBVector3 pointToBePointOfRotation = new BBVector3(Math.Cos(bBVector.X), Math.Sin(bBVector.X), 0.0);
			return Transformation.RotateVector(pointToBePointOfRotation);
		}
	}
}
