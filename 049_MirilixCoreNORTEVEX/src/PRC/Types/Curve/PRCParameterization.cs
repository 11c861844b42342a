/*
 * Holds a curve's parameter range and the two coefficients of a linear map between parameter
 * values, read as four doubles in a fixed order. The two Evaluate methods apply the map and its
 * inverse.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
    public class PRCParameterization
    {
        // Name: PRC_TYPE_CRV_Param
        // Reference: Acrobat SDK 8.1 > PRC File Format Specifications > PRC File Format Class Definitions
        public double MinValue { get; private set; }
        public double MaxValue { get; private set; }
        public double CoeffA { get; private set; }
        public double CoeffB { get; private set; }


        internal static PRCParameterization Read(PRCReader prcReader)
        {
            prcReader.Indent("Parameterization");
            var retVal = new PRCParameterization();

            retVal.MinValue = prcReader.ReadDouble("MinValue");
            retVal.MaxValue = prcReader.ReadDouble("MaxValue");

            retVal.CoeffA = prcReader.ReadDouble("CoeffA");
            retVal.CoeffB = prcReader.ReadDouble("CoeffB");

            prcReader.Dedent("Parameterization");
            return retVal;
        }

        /// <summary>
        /// Returns CoeffA * t + CoeffB. With CoeffA 2 and CoeffB 1, a t of 3 gives 7.
        /// </summary>
        internal double EvaluateImplicitParameter(double pParam)
        {
            return CoeffA * pParam + CoeffB;
        }
        /// <summary>
        /// Inverts the map above, so with CoeffA 2 and CoeffB 1 an input of 7 gives 3. A CoeffA of
        /// zero makes the double division return infinity or NaN instead of throwing.
        /// </summary>
        internal double EvaluateExplicitParameter(double pParam)
        {
            return (pParam - CoeffB) / CoeffA;
        }
    }
}
