namespace Mirilix.NORTEVEX.PRC.Types.Curve
{
  /// <summary>
  /// Linear mapping between a normalized parameter and a curve's own parameter range, read as
  /// MinValue, MaxValue, CoeffA and CoeffB in that order.
  /// </summary>
  public class PRCParameterization
  {
    #region Properties

    public double MinValue { get; private set; }

    public double MaxValue { get; private set; }

    public double CoeffA { get; private set; }

    public double CoeffB { get; private set; }
    #endregion Properties

    internal static PRCParameterization Read(PRCReader prcReader)
    {
      prcReader.Indent("Parameterization");

      // --------------------------------
      var p = new PRCParameterization();
      p.MinValue = prcReader.ReadDouble("MinValue");
      p.MaxValue = prcReader.ReadDouble("MaxValue");
      p.CoeffA = prcReader.ReadDouble("CoeffA");
      p.CoeffB = prcReader.ReadDouble("CoeffB");

      prcReader.Dedent("Parameterization");

      return p;
    }

    /// <summary>
    /// Converts from the (0-1) to (min-max) parameterization.
    /// </summary>
    /// <param name="pNormalizedParam">The normalized parameter value.</param>
    /// <returns>The actual parameter value.</returns>
    internal double PRC_DeNormalize(double pNormalizedParam)
    {
      // Example: with CoeffA 2 and CoeffB 1, a normalized value of 0.5 becomes 2.
      return (this.CoeffA * pNormalizedParam) + this.CoeffB;
    }

    /// <summary>
    /// Converts from the (min-max) to (0-1) parameterization.
    /// </summary>
    /// <param name="pActualParam">The actual parameter value.</param>
    /// <returns>The normalized parameter value.</returns>
    internal double PRC_Normalize(double pActualParam)
    {
      // This is the inverse of PRC_DeNormalize, so 2 maps back to 0.5 for the same coefficients; a
      // CoeffA of zero gives infinity or NaN.
      return (pActualParam - this.CoeffB) / this.CoeffA;
    }
  }
}
