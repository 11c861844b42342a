/*
 * Reads an offset surface from a PRC stream and evaluates it by moving points of a base surface
 * along that surface's normal by a fixed distance. ReadIntern fills the fields in stream order and
 * resolves the base surface through the topology context. GetPoint then delegates to the base
 * surface's GetPoint and GetNormal.
 */
using Mirilix.NORTEVEX.PRC.Types.Topology;
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.Meshing;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
  public class PRCSurfaceOffset : APRCSurface
  {
    private PRCSurfaceTransformation m_pPRCSurfaceTransformation = null;
    private PRCSurfaceUVParameterization m_pPRCSurfaceUVParameterization = null;
    private APRCSurface m_pBaseSurface = null;
    private double m_dOffsetDistance = 0;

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

    public APRCSurface BaseSurface
    {
      get
      {
        return this.m_pBaseSurface;
      }
      private set
      {
        this.m_pBaseSurface = value;
      }
    }

    public double OffsetDistance
    {
      get
      {
        return this.m_dOffsetDistance;
      }
      private set
      {
        this.m_dOffsetDistance = value;
      }
    }

    /// <summary>
    /// Passes 84, the same type code that ReadIntern checks for before it parses anything.
    /// </summary>
    public PRCSurfaceOffset()
      : base(84)
    {
    }

    /// <summary>
    /// Returns null when the leading code is not 84. With pReadBaseCode false, the caller has
    /// already consumed the code. The reads below consume the stream one after another, so their
    /// order must match the stream layout or every later value is misread.
    /// </summary>
    internal static PRCSurfaceOffset ReadIntern(PRCReader pPRCReader, PRCTopoContext pPRCTopoContext, bool pReadBaseCode = true)
    {
      if (pReadBaseCode && pPRCReader.ReadUnsignedInteger("OffsetType( " + 84.ToString() + ")") != 84)
      {
        return null;
      }

      PRCSurfaceOffset result = new PRCSurfaceOffset();
      pPRCReader.Indent("SurfaceOffset");
        result.ReadBase(pPRCReader);
        result.Transformation = PRCSurfaceTransformation.Read(pPRCReader, false);
        result.UVParameterization = PRCSurfaceUVParameterization.Read(pPRCReader, true);
        result.BaseSurface = PRCPtrSurface.Read(pPRCReader, pPRCTopoContext).Resolve(pPRCTopoContext);
        result.OffsetDistance = pPRCReader.ReadDouble("OffsetDistance");
      pPRCReader.Dedent("SurfaceOffset");

      return result;
    }

    internal override BBVector3 GetPoint(double pU, double pV)
    {
      // For example, with OffsetDistance 2 and a base normal of (0, 0, 1), base point (1, 1, 0)
      // maps to (1, 1, 2), and a negative distance moves the point to the other side.
      return this.BaseSurface.GetPoint(pU, pV) + this.BaseSurface.GetNormal(pU, pV) * this.OffsetDistance;
    }

    internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
    {
    }
  }
}
