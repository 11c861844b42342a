/*
 * Reads and evaluates a surface of revolution: a base curve swept around an axis through Origin,
 * whose direction is the cross product of the stored X and Y axes. One parameter is the sweep
 * angle and the other is the curve parameter, and the UV parameterization and its swapUV flag
 * decide which is which. GetPoint, GetNormal and Parameterize all project curve points onto the
 * axis to split them into an axial foot and a radial meridian. ReadIntern also precomputes whether
 * the curve is closed and which radial direction counts as angle zero.
 */
using System;
using System.Collections.Generic;

using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using Mirilix.NORTEVEX.Meshing;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
  public class PRCSurfaceRevolution : APRCSurface
  {
    /// <summary>
    /// Incremented by each ReadIntern call to number that surface in the reader's indent label.
    /// </summary>
    public static int revolutionBuildCount = 0;

    /// <summary>
    /// True when the base curve's start and end points agree within Tolerance. It makes the
    /// curve-parameter direction periodic.
    /// </summary>
    private bool m_LoopHack = false;
    /// <summary>
    /// Unit radial direction from the axis toward a base curve point. Parameterize measures angles
    /// from this direction.
    /// </summary>
    private BBVector3 m_oUHack = null;

    private PRCSurfaceTransformation m_pPRCSurfaceTransformation = null;
    private PRCSurfaceUVParameterization m_pPRCSurfaceUVParameterization = null;
    private double m_dTolerance;
    private BBVector3 m_oOrigin = null;
    private BBVector3 m_oXAxis = null;
    private BBVector3 m_oYAxis = null;
    private BBVector3 m_oZAxis = null;
    private APRCCurve m_pBaseCurve = null;

    public PRCSurfaceTransformation Transform
    {
      get { return this.m_pPRCSurfaceTransformation; }
      private set { this.m_pPRCSurfaceTransformation = value; }
    }

    public PRCSurfaceUVParameterization UVParameterization
    {
      get { return this.m_pPRCSurfaceUVParameterization; }
      private set { this.m_pPRCSurfaceUVParameterization = value; }
    }

    public double Tolerance
    {
      get { return this.m_dTolerance; }
      private set { this.m_dTolerance = value; }
    }

    public BBVector3 Origin
    {
      get { return this.m_oOrigin; }
      private set { this.m_oOrigin = value; }
    }

    public BBVector3 XAxis
    {
      get { return this.m_oXAxis; }
      private set { this.m_oXAxis = value; }
    }

    public BBVector3 YAxis
    {
      get { return this.m_oYAxis; }
      private set { this.m_oYAxis = value; }
    }

    public BBVector3 ZAxis
    {
      get { return this.m_oZAxis; }
      private set { this.m_oZAxis = value; }
    }

    public APRCCurve BaseCurve
    {
      get { return this.m_pBaseCurve; }
      private set { this.m_pBaseCurve = value; }
    }

    public PRCSurfaceRevolution()
      : base(89)
    {
    }

    internal static APRCSurface ReadIntern(PRCReader pPRCReader, PRCTopoContext pPRCTopoContext, bool pReadBaseCode = true)
    {
      if (pReadBaseCode && pPRCReader.ReadUnsignedInteger("SurfRevolutionType(" + 89.ToString() + ")") != 89)
      {
        return null;
      }

      PRCSurfaceRevolution result = new PRCSurfaceRevolution();
      result.m_iCount = ++revolutionBuildCount;
      pPRCReader.Indent("SurfaceRevolution " + result.m_iCount.ToString());
      {
        result.ReadBase(pPRCReader);
        result.Transform = PRCSurfaceTransformation.Read(pPRCReader, false);
        result.UVParameterization = PRCSurfaceUVParameterization.Read(pPRCReader, true);
        result.Tolerance = pPRCReader.ReadDouble("Tolerance");
        result.Origin = pPRCReader.ReadPoint3D("Origin");
        result.XAxis = pPRCReader.ReadPoint3D("XAxis");
        result.YAxis = pPRCReader.ReadPoint3D("YAxis");
        // ZAxis is not normalized, so it has unit length only when the stored X and Y axes are
        // orthonormal.
        result.ZAxis = BBVector3.Cross(result.XAxis, result.YAxis);
        result.BaseCurve = PRCPtrCurve.Read(pPRCReader, pPRCTopoContext).Resolve(pPRCTopoContext);
        result.m_LoopHack = BBVector3.Compare(result.BaseCurve.GetStartPoint(), result.BaseCurve.GetEndPoint(), result.Tolerance);

        // The reference direction uses the curve point at the start parameters' Y. Its component
        // along ZAxis is removed, so it lies perpendicular to the axis.
        BBVector3 pEnd = result.BaseCurve.GetPoint(result.UVParameterization.GetStartParameters().Y);
        BBVector3 d = pEnd - result.Origin;

        result.m_oUHack = pEnd - (result.Origin + result.ZAxis * BBVector3.Dot(result.ZAxis, d));

        result.m_oUHack.Normalize();
      }
      pPRCReader.Dedent("SurfaceRevolution");

      return result;
    }

    #region APRCSurface

    internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
    {
      // The builder's tolerance is a fiftieth of the face's tolerance; for example, 0.05 gives
      // 0.001.
      SurfaceBuilder pb = new SurfaceBuilder(this, pTrimmingFace.Tolerance / 50.0, pOutwardFacingNormals,false);

      List<List<int>> combinedLoops = pTrimmingFace.CreateCombinedVertexLoops(pMeshInfo);

      pb.AddToMesh(pMeshInfo, combinedLoops, pShaderIndex);
    }

    internal override BBVector3 GetPoint(double pU, double pV)
    {
      if (this.BaseCurve == null) { return BBVector3.Zero;}

      BBVector2 pUV2 = this.UVParameterization.Apply(new BBVector2(pU, pV));

      BBVector3 basePoint = this.BaseCurve.GetPoint(pUV2.Y);
      // closest is the foot of basePoint on the axis, and meridian is the radial offset from it.
      // cross is the meridian turned a quarter turn about ZAxis, so the cosine and sine of the
      // angle rotate the offset around the axis. At angle 0 the result is basePoint itself; at π/2
      // it is closest + cross.
      BBVector3 closest = this.Origin + this.ZAxis * BBVector3.Dot(this.ZAxis, (basePoint - this.Origin));
      BBVector3 meridian = basePoint - closest;
      BBVector3 cross = BBVector3.Cross(this.ZAxis, meridian);

      BBVector3 res = closest + Math.Cos(pUV2.X) * meridian + Math.Sin(pUV2.X) * cross;
      return this.Transform.TransformVector(res);
    }

    internal override bool UIsPeriodic()
    {
      // Without swapUV, U is reported periodic. With swapUV, U is periodic only when the base
      // curve is closed.
      return !this.UVParameterization.swapUV || this.m_LoopHack;
    }

    internal override bool VIsPeriodic()
    {
      if (this.UVParameterization.swapUV) { return true; }
      return this.m_LoopHack;
    }

    internal override double GetLengthU()
    {
      return this.UVParameterization.ApplyInverse(new BBVector2(MeshBuilder.TwoPI, MeshBuilder.TwoPI)).X;
    }

    internal override double GetLengthV()
    {
      return this.UVParameterization.ApplyInverse(new BBVector2(MeshBuilder.TwoPI, MeshBuilder.TwoPI)).Y;
    }

    internal override BBVector2 Parameterize(BBVector3 pPoint)
    {
      BBVector3 offsetOrigin = pPoint - this.Origin;
      BBVector3 closest = this.Origin + this.ZAxis * BBVector3.Dot(offsetOrigin, this.ZAxis);

      BBVector3 meridian = pPoint - closest;
      meridian.Normalize();

      // Acos only yields 0 to π. The sign of the cross product along ZAxis selects the other half
      // turn, so an acos of π/2 on the negative side becomes 3π/2.
      double angle = Math.Acos(BBVector3.Dot(this.m_oUHack, meridian));

      if (BBVector3.Dot(this.ZAxis, BBVector3.Cross(this.m_oUHack, meridian)) < 0)
      {
        angle = 2.0 * Math.PI - angle;
      }

      BBVector3 vec = pPoint - closest;

      // Rotating back by the angle returns the point to the angle-zero position, so
      // BaseCurve.Parameterize can recover the curve parameter.
      BBVector3 radial = BBVector3.AxisRotate(vec, this.ZAxis, -angle);
      BBVector3 basePoint = closest + radial;

      double v = this.BaseCurve.Parameterize(basePoint);

      return this.UVParameterization.ApplyInverse(new BBVector2(angle, v));
    }

    internal override BBVector3 GetNormal(double pU, double pV)
    {
      BBVector2 pUV2 = this.UVParameterization.Apply(new BBVector2(pU, pV));

      BBVector3 position = this.BaseCurve.GetPoint(pUV2.Y);
      BBVector3 closest = this.Origin + this.ZAxis * BBVector3.Dot(this.ZAxis, (position - this.Origin));
      BBVector3 meridian = position - closest;
      BBVector3 tangent = this.BaseCurve.GetTangent(pUV2.Y);

      BBVector3 cross = BBVector3.Cross(this.ZAxis, meridian);
      // tangent × (ZAxis × meridian) is perpendicular to both the curve direction and the sweep
      // direction. It is built at angle zero, then rotated about ZAxis by the angle before the
      // transformation's rotation is applied.
      BBVector3 normal = BBVector3.Cross(tangent, cross);
      normal.Normalize();

      normal = this.Transform.RotateVector(BBVector3.AxisRotate(normal, this.ZAxis, pUV2.X));
      normal.Normalize();
      return normal;
    }

    internal override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints, ParameterizedLoops.ParameterizedLoopSet pLoopSet)
    {
      // The curve-parameter range of the loops is taken from V, or from U when swapUV is set. The
      // curve is sampled over that range with arguments Tolerance/50 and 2·Tolerance, for example
      // 0.0002 and 0.02 when Tolerance is 0.01.
      double from = this.UVParameterization.swapUV ? pLoopSet.MinU : pLoopSet.MinV;
      double to = this.UVParameterization.swapUV ? pLoopSet.MaxU : pLoopSet.MaxV;

      List<BBVector3> vertices = this.BaseCurve.GetPointsAdaptive(this.Tolerance / 50.0, 2 * this.Tolerance, from, to);
      List<PositionNormalUV> interiorPoints = pLoopSet.ConvertPoints(vertices, true, BBVector2.Zero);

      return pLoopSet.Mesher.InsertInteriorPoints(interiorPoints, pIndexLoops, pTotalPoints);
    }

    internal override bool HasInteriorPoints()
    {
      return true;
    }

    #endregion
  }
}
