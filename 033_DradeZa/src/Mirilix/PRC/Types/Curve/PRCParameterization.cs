/*
 * Holds the four values that map a curve parameter linearly between two parameter spaces, read in
 * the order MinValue, MaxValue, CoeffA, CoeffB.
 */
namespace Mirilix.PRC.Types.Curve
{
    public class PRCParameterization
    {
        #region Properties

        public double MinValue { get; private set; }
        public double MaxValue { get; private set; }
        public double CoeffA { get; private set; }
        public double CoeffB { get; private set; }

        #endregion

        #region Constructor

        public PRCParameterization()
        {

        }

        #endregion

        #region Methods

        internal static PRCParameterization ReadParameterization(PRCReader prcReader)
        {
            prcReader.Indent("Parameterization");

            var parameterization = new PRCParameterization();
            parameterization.MinValue = prcReader.ReadDouble("MinValue");
            parameterization.MaxValue = prcReader.ReadDouble("MaxValue");
            parameterization.CoeffA = prcReader.ReadDouble("CoeffA");
            parameterization.CoeffB = prcReader.ReadDouble("CoeffB");

            prcReader.Dedent("Parameterization");
            return parameterization;
        }

        /// <summary>
        /// converts arc parameter to section parameter
        /// </summary>
        internal double ToSectionParameter(double x)
        {
            // Example: with CoeffA 2 and CoeffB 1, x = 3 gives 2*3+1 = 7.
            return this.CoeffA * x + this.CoeffB;
        }

        /// <summary>
        /// converts section parameter to arc parameter
        /// </summary>
        internal double ToArcParameter(double a)
        {
            // Inverse of ToSectionParameter: with the same coefficients, a = 7 gives (7-1)/2 = 3,
            // and a CoeffA of 0 yields an infinite or NaN result. MinValue and MaxValue play no
            // part in either conversion.
            return (a - this.CoeffB) / this.CoeffA;
        }

        #endregion

    }
}
