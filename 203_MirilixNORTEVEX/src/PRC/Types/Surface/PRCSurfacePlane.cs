/*
 * Reads, writes and evaluates a plane surface. A transformation places the local XY plane in
 * space, and a UV parameterization maps surface parameters onto that local plane. ReadIntern
 * caches the transformed Z axis as the normal, so GetNormal is constant, and GetPoint and
 * Parameterize run the same two mappings in opposite directions. AddToMesh builds the plane frame
 * from the trimming face's surface and hands the face's combined vertex loops to a PlaneBuilder.
 */
using System.Collections.Generic;

using Mirilix.NORTEVEX.PRC.Types.Topology;
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.PRC.Types.Point;
using Mirilix.NORTEVEX.Meshing;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
  public class PRCSurfacePlane : APRCSurface
  {
    private PRCSurfaceTransformation m_pPRCSurfaceTransformation = null;
    private PRCSurfaceUVParameterization m_pPRCSurfaceUVParameterization = null;
    private BBVector3 m_oNormal3D = null;

    public PRCSurfaceTransformation Transformation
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

    public PRCSurfaceUVParameterization Parameterization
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

    public PRCSurfacePlane()
      : base(86)
    {
    }

    /// <summary>
    /// Unlike the other surfaces here, the transformation is read without a leading presence flag
    /// and the parameterization is read with false. Write mirrors both choices.
    /// </summary>
    internal static PRCSurfacePlane ReadIntern(PRCReader pPRCReader, bool pReadBaseCode = true)
    {
      if (pReadBaseCode && pPRCReader.ReadUnsignedInteger("surfPlaneType") != 86)
      {
        return null;
      }
      pPRCReader.Indent("SurfacePlane");
      PRCSurfacePlane result = new PRCSurfacePlane();
      result.ReadBase(pPRCReader);
      result.Transformation = PRCSurfaceTransformation.ReadAlwaysTransformed(pPRCReader, false);
      result.Parameterization = PRCSurfaceUVParameterization.Read(pPRCReader, false);
      // The normal is computed once, after the transformation is read, so GetNormal returns this
      // same vector for every (u, v).
      result.m_oNormal3D = result.Transformation.RotateVector(new BBVector3(0, 0, 1));
      pPRCReader.Dedent("SurfacePlane");
      return result;
    }

    internal void Write(PRCWriter pPRCWriter)
    {
      // Writes the type code every time, then the fields in the order ReadIntern reads them.
      pPRCWriter.WriteUnsignedInteger(86);
      this.WriteBase(pPRCWriter);
      this.Transformation.WriteAlwaysTransformed(pPRCWriter);
      this.Parameterization.Write(pPRCWriter, false);

    }

    internal override BBVector3 GetPoint(double pU, double pV)
    {
      // If the parameterization is the identity, (u, v) = (2, 3) becomes the local point (2, 3, 0)
      // before the transformation places it in space.
      BBVector2 s2 = this.Parameterization.Apply(new BBVector2(pU, pV));

      return this.Transformation.TransformVector(new BBVector3(s2.X, s2.Y, 0));
    }

    internal override bool UIsPeriodic()
    {
      return false;
    }

    internal override bool VIsPeriodic()
    {
      return false;
    }

    internal override BBVector2 Parameterize(BBVector3 pPoint)
    {
      // The inverse transformation brings the point into local plane coordinates and its Z is
      // dropped. The inverse parameterization then turns X and Y back into (u, v).
      BBVector3 oinv = this.Transformation.InverseTransformVector(pPoint);
      return this.Parameterization.ApplyInverse(new BBVector2(oinv.X, oinv.Y));
    }

    internal override BBVector3 GetNormal(double pU, double pV)
    {
      return m_oNormal3D;
    }

    internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
    {
      PRCSurfacePlane transformationSurface = pTrimmingFace.Surface as PRCSurfacePlane;

      BBVector3 position = transformationSurface.Transformation.TransformVector(BBVector3.Zero);
      BBVector3 normal = transformationSurface.Transformation.RotateVector(BBVector3.UnitZ);
      BBVector3 xAxis = transformationSurface.Transformation.RotateVector(BBVector3.UnitX);
      BBVector3 yAxis = transformationSurface.Transformation.RotateVector(BBVector3.UnitY);

      // Tolerance and outer-loop ordering come from the context of the face's cyraria.
      PlaneBuilder pb = new PlaneBuilder(normal, position, xAxis, yAxis, pTrimmingFace.Shell.Connex.CyrariaData.Context.Tolerance, pOutwardFacingNormals, pTrimmingFace.Shell.Connex.CyrariaData.Context.OuterLoopFirst, true);

      List<List<int>> combinedLoops = pTrimmingFace.CreateCombinedVertexLoops(pMeshInfo);

      pb.AddToMesh(pMeshInfo, combinedLoops, pShaderIndex);
    }
  }
}
