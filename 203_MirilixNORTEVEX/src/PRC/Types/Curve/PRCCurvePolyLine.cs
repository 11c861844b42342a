/*
 * Reads a polyline curve from a PRC stream: after the shared curve header come a transformation, a
 * parameterization, a point count and the points themselves. Only X and Y are stored for each
 * point when the curve is not 3D. The adaptive sampling methods return the stored vertices
 * unchanged, and the start and end points are the first and last vertices.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Curve
{
  using System.Collections.Generic;
  using Mirilix.NORTEVEX.PRC.Types.Surface;

  public class PRCCurvePolyLine : APRCCurve
  {
    #region Properties

    public PRCSurfaceTransformation Transformation { get; private set; }
    public PRCParameterization Parameterization { get; private set; }
    public uint PointCount { get; private set; }
    public BBVector3[] Points { get; private set; }
    #endregion Properties

    public PRCCurvePolyLine()
        : base((uint)PRCTypeCodes.CurvePolyLine)
    {
    }

    internal static PRCCurvePolyLine Read(PRCReader prcReader, bool pReadType = true)
    {
      // With pReadType false the caller has already consumed the type code; otherwise a
      // mismatching code yields null with that code already read from the stream.
      if (pReadType && prcReader.ReadUnsignedInteger() != (uint)PRCTypeCodes.CurvePolyLine)
      {
        return null;
      }

      prcReader.Indent("CurvePolyLine");

      // --------------------------------
      var c = new PRCCurvePolyLine();
      c.ReadBase(prcReader);
      c.Transformation = PRCSurfaceTransformation.Read(prcReader, !c.Is3D);
      c.Parameterization = PRCParameterization.Read(prcReader);
      c.PointCount = prcReader.ReadUnsignedInteger("PointCount");
      var points = new List<BBVector3>();
      for (var i = 0; i < c.PointCount; ++i)
      {
        // For a 2D curve each point is two doubles, X then Y, and Z keeps whatever value new
        // BBVector3() gives it.
        if (c.Is3D)
        {
          points.Add(prcReader.ReadPoint3D("Points[" + i + "]"));
        }
        else
        {
          var point = new BBVector3();
          point.X = prcReader.ReadDouble("Points[" + i + "].X");
          point.Y = prcReader.ReadDouble("Points[" + i + "].Y");
          points.Add(point);
        }
      }

      c.Points = points.ToArray();

      prcReader.Dedent("CurvePolyLine");

      return c;
    }

    internal override BBVector3 GetPoint(double pParam)
    {
      throw new System.NotImplementedException("curvepolyline.getpoint");
    }

    internal override APRCCurve GetDerivativeCurve()
    {
      throw new System.NotImplementedException("curvepolyline.getderivative");
    }

    /// <summary>
    /// Tolerance and minimum edge length are ignored; a polyline's vertices already are its exact
    /// shape, so a new list of all stored points is returned.
    /// </summary>
    internal override List<BBVector3> GetPointsAdaptive(
        double pTolerance,
        double pMinimumEdgeLength)
    {

      return new List<BBVector3>(this.Points);
    }

    /// <summary>
    /// The interval bounds are ignored too, so the full vertex list comes back even for a
    /// sub-range.
    /// </summary>
    internal override List<BBVector3> GetPointsAdaptive(
        double pTolerance,
        double pMinimumEdgeLength,
        double pIntervalMin,
        double pIntervalMax)
    {
      return new List<BBVector3>(this.Points);
    }

    internal override BBVector3 GetStartPoint()
    {
      return this.Points[0];
    }

    internal override BBVector3 GetEndPoint()
    {
      // Both end-point methods expect at least one point; after Read, PointCount equals the number
      // of entries the loop put into Points.
      return this.Points[this.PointCount - 1];
    }

    internal override BBVector3 GetTangent(double pParam)
    {
      throw new System.NotImplementedException();
    }

    internal override double Parameterize(BBVector3 pPoint)
    {
      throw new System.NotImplementedException();
    }
  }
}
