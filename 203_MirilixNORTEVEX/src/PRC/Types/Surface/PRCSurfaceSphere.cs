/*
 * Reads and evaluates a sphere of Radius centered at its local origin and placed in space by a
 * transformation. GetPoint treats the parameterized (u, v) as longitude and latitude, and
 * Parameterize reverses this with Asin and Atan2. AddToMesh passes the radius and trimming face to
 * a SphereBuilder.
 */
using System;
using System.Collections.Generic;

using Mirilix.NORTEVEX.PRC.Types.Topology;
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.Meshing;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
  public class PRCSurfaceSphere : APRCSurface
  {
    private PRCSurfaceTransformation m_pPRCSurfaceTransformation = null;
    private PRCSurfaceUVParameterization m_pPRCSurfaceUVParameterization = null;
    private double m_dRadius;

    public PRCSurfaceTransformation Transform
    {
      get
      {
        return this.m_pPRCSurfaceTransformation;
      }
      private set
      {
        this.m_pPRCSurfaceTransformation = value;
      }
    }

    public PRCSurfaceUVParameterization UVParameterization
    {
      get
      {
        return this.m_pPRCSurfaceUVParameterization;
      }
      private set
      {
        this.m_pPRCSurfaceUVParameterization = value;
      }
    }

    public double Radius
    {
      get
      {
        return this.m_dRadius;
      }
      private set
      {
        this.m_dRadius = value;
      }
    }

    public PRCSurfaceSphere()
      : base(88)
    {
    }

    /// <summary>
    /// Returns null when the leading code is not 88. Otherwise it reads the base data, the 3D
    /// transformation, the parameterization and the radius in stream order.
    /// </summary>
    internal static APRCSurface ReadIntern(PRCReader pPRCReader, bool pReadBaseCode)
    {
      if (pReadBaseCode && pPRCReader.ReadUnsignedInteger(null) != 88)
      {
        return null;
      }

      PRCSurfaceSphere result = new PRCSurfaceSphere();
      pPRCReader.Indent("SurfaceSphere");
      {
        result.ReadBase(pPRCReader);
        result.Transform = PRCSurfaceTransformation.Read(pPRCReader, false);
        result.UVParameterization = PRCSurfaceUVParameterization.Read(pPRCReader, true);
        result.Radius = pPRCReader.ReadDouble("Radius");
      }
      pPRCReader.Dedent("SurfaceSphere");

      return result;
    }

    internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
    {
      SphereBuilder pb = new SphereBuilder(this.Radius, pTrimmingFace, pOutwardFacingNormals, false);

      List<List<int>> combinedLoops = pTrimmingFace.CreateCombinedVertexLoops(pMeshInfo);

      pb.AddToMesh(pMeshInfo, combinedLoops, pShaderIndex);
    }

    internal override BBVector3 GetPoint(double pU, double pV)
    {
      BBVector2 uv = this.UVParameterization.Apply(new BBVector2(pU, pV));

      // uv.X is longitude and uv.Y is latitude. For example, (0, 0) gives (R, 0, 0), and a
      // latitude of π/2 gives (0, 0, R) whatever the longitude.
      BBVector3 pt = new BBVector3(
        this.Radius * Math.Cos(uv.Y) * Math.Cos(uv.X),
        this.Radius * Math.Cos(uv.Y) * Math.Sin(uv.X),
        this.Radius * Math.Sin(uv.Y));

      return this.Transform.TransformVector(pt);

    }

    internal override bool UIsPeriodic()
    {
      // U is reported periodic exactly when swapUV is off, and VIsPeriodic reports V exactly when
      // it is on.
      return !this.UVParameterization.swapUV;
    }

    internal override bool VIsPeriodic()
    {
      return this.UVParameterization.swapUV;
    }

    internal override BBVector2 Parameterize(BBVector3 pPoint)
    {
      BBVector3 localized = this.Transform.InverseTransformVector(pPoint);

      // Asin needs |z/r| ≤ 1, so the ratio is clamped against rounding. A zero radius still
      // gives NaN.
      double v = Math.Asin(Math.Max(-1.0, Math.Min(1.0, localized.Z / this.Radius)));
      // Atan2 returns a longitude in (-π, π], so a point generated at 3π/2 comes back as -π/2
      // before the inverse parameterization.
      double u = Math.Atan2(localized.Y, localized.X);
      return this.UVParameterization.ApplyInverse(new BBVector2(u, v));
    }
  }
}
