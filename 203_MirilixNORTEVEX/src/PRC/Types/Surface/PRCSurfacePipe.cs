/*
 * Reads a pipe surface record from a PRC stream: a transformation, a UV parameterization, two
 * curves given as pointers and resolved through the topology context, and a radius. The class
 * keeps these values and exposes them through read-only properties.
 */
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using Mirilix.NORTEVEX.Meshing;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
  public class PRCSurfacePipe : APRCSurface
  {
    private PRCSurfaceTransformation m_pPRCSurfaceTransformation = null;
    private PRCSurfaceUVParameterization m_pPRCSurfaceUVParameterization = null;
    private APRCCurve m_pCenterCurve;
    private APRCCurve m_pOriginCurve;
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

    public APRCCurve CenterCurve
    {
      get { return this.m_pCenterCurve; }
      private set { this.m_pCenterCurve = value; }
    }
    public APRCCurve OriginCurve
    {
      get { return this.m_pOriginCurve; }
      private set { this.m_pOriginCurve = value; }
    }
    public double Radius
    {
      get { return this.m_dRadius; }
      private set { this.m_dRadius = value; }
    }

    /// <summary>
    /// Passes 85, the type code that ReadIntern expects at the start of the record.
    /// </summary>
    public PRCSurfacePipe()
      : base(85)
    {
    }

    /// <summary>
    /// Returns null if the leading code is not 85, and the stream has already moved past that
    /// integer. The fields are read in the order the stream holds them, so reordering the calls
    /// would misread every later value. Both curve pointers are resolved against the topology
    /// context as soon as they are read.
    /// </summary>
    internal static PRCSurfacePipe ReadIntern(PRCReader pPRCReader, PRCTopoContext pPRCTopoContext, bool pReadBaseCode = true)
    {
      if (pReadBaseCode && pPRCReader.ReadUnsignedInteger("PipeType( " + 85.ToString() + ")") != 85)
      {
        return null;
      }
      PRCSurfacePipe result = new PRCSurfacePipe();

      pPRCReader.Indent("SurfacePipe");
      {
        result.ReadBase(pPRCReader);
        result.Transform = PRCSurfaceTransformation.Read(pPRCReader, false);
        result.UVParameterization = PRCSurfaceUVParameterization.Read(pPRCReader, true);
        result.CenterCurve = PRCPtrCurve.Read(pPRCReader, pPRCTopoContext).Resolve(pPRCTopoContext);
        result.OriginCurve = PRCPtrCurve.Read(pPRCReader, pPRCTopoContext).Resolve(pPRCTopoContext);
        result.Radius = pPRCReader.ReadDouble("Radius");
      }
      pPRCReader.Dedent("SurfacePipe");

      return result;
    }
  }
}
