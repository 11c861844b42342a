/*
 * Reads and evaluates a torus: a tube of MinorRadius swept around the local Z axis at MajorRadius,
 * then placed in space by a transformation. GetPoint maps the parameterized (u, v) to the sweep
 * angle and the tube angle. AddToMesh meshes a trimmed or looped face from its vertex loops.
 * Otherwise it meshes the whole 0 to 2π domain in both directions.
 */
using System;

using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using Mirilix.NORTEVEX.PRC.Types.Point;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
  public class PRCSurfaceTorus : APRCSurface
  {
    private PRCSurfaceTransformation m_pPRCSurfaceTransformation = null;
    private PRCSurfaceUVParameterization m_pPRCSurfaceUVParameterization = null;
    private double m_dMajorRadius;
    private double m_dMinorRadius;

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

    public double MajorRadius
    {
      get
      {
        return this.m_dMajorRadius;
      }
      private set
      {
        this.m_dMajorRadius = value;
      }
    }
    public double MinorRadius
    {
      get
      {
        return this.m_dMinorRadius;
      }
      private set
      {
        this.m_dMinorRadius = value;
      }
    }

    /// <summary>
    /// Passes 92, the type code that ReadIntern checks.
    /// </summary>
    public PRCSurfaceTorus()
      : base(92)
    {
    }

    /// <summary>
    /// Returns null when the leading code is not 92. The remaining reads follow the order of the
    /// stream.
    /// </summary>
    internal static PRCSurfaceTorus ReadIntern(PRCReader pPRCReader, bool pReadBaseCode = true)
    {
      if (pReadBaseCode && pPRCReader.ReadUnsignedInteger("surfTorusType") != 92)
      {
        return null;
      }

      pPRCReader.Indent("SurfaceTorus");

      PRCSurfaceTorus result = new PRCSurfaceTorus();

      result.ReadBase(pPRCReader);
      result.Transform = PRCSurfaceTransformation.Read(pPRCReader, false);
      result.UVParameterization = PRCSurfaceUVParameterization.Read(pPRCReader, true);
      result.MajorRadius = pPRCReader.ReadDouble("MajorRadius");
      result.MinorRadius = pPRCReader.ReadDouble("MinorRadius");

      pPRCReader.Dedent("SurfaceTorus");

      return result;
    }

    #region APRCSurface - Member

    internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
    {
      TorusBuilder pb = new TorusBuilder(pTrimmingFace, this.MajorRadius, this.MinorRadius, pOutwardFacingNormals);

      // An untrimmed face with no loops has nothing to bound it, so the full parameter domain is
      // passed instead of vertex loops.
      if (pTrimmingFace.SurfaceIsTrimmed || pTrimmingFace.LoopCount != 0)
      {
        pb.AddToMesh(pMeshInfo, pTrimmingFace.CreateCombinedVertexLoops(pMeshInfo), pShaderIndex);
      }
      else
      {
        pb.AddToMesh(pMeshInfo, new PRCDomain(BBVector2.Zero, new BBVector2(MeshBuilder.TwoPI, MeshBuilder.TwoPI)), pShaderIndex);
      }

    }

    internal override BBVector3 GetPoint(double pU, double pV)
    {
      BBVector2 uv = this.UVParameterization.Apply(new BBVector2(pU, pV));

      // piU is the distance from the Z axis. With MajorRadius 5 and MinorRadius 1, uv.Y = 0 gives
      // 6 and uv.Y = π gives 4, so (0, 0) maps to the local point (6, 0, 0).
      double piU = this.MajorRadius + this.MinorRadius * Math.Cos(uv.Y);

      BBVector3 pt = new BBVector3(
        piU * Math.Cos(uv.X),
        piU * Math.Sin(uv.X),
        this.MinorRadius * Math.Sin(uv.Y));

      return this.Transform.TransformVector(pt);
    }

    #endregion
  }
}
