/*
 * Applies a per-axis affine map between explicit parameters and the implicit parameters used by
 * the surface formulas: implicit = A·explicit + B, with the axes optionally swapped. Read reads an
 * optional swap flag, the domain, and then four coefficients interleaved as U A, V A, U B, V B.
 * Write mirrors this, and pWriteSwap must match the pReadSwap used when reading. Surfaces call
 * EvaluateImplicitParameters in GetPoint and GetNormal, and EvaluateExplicitParameters in
 * Parameterize. The domain helpers map explicit domain corners into implicit space.
 */
using System;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    /// <summary>
    /// Poorly named representation of how to translate an "explicit parameterization" into its surface's parameterizations.
    /// You may want to make your face, for example, all askew by applying a revolution along its domain in directions X and Y and then pretend you did nothing...
    /// This would be accessed by calling EvaluateImplicitParameters.
    /// </summary>
    public class PRCSurfaceUVParameterization
    {
        // properties
        public Boolean swapUV { get; private set; }
        public PRCDomain Domain { get; private set; }
        public double ParameterizationOnUCoeffA { get; private set; }
        public double ParameterizationOnVCoeffA { get; private set; }
        public double ParameterizationOnUCoeffB { get; private set; }
        public double ParameterizationOnVCoeffB { get; private set; }

        // ctor
        public PRCSurfaceUVParameterization()
        { }

        // methods
        internal static PRCSurfaceUVParameterization Read(PRCReader prcReader, Boolean pReadSwap = true)
        {
            // read
            PRCSurfaceUVParameterization uv = new PRCSurfaceUVParameterization();
            prcReader.Indent("SurfaceUVParameterization");
            if (pReadSwap)
            {
                uv.swapUV = prcReader.ReadBoolean("SwapUV");
            }
            else
            {
                // When no flag is in the stream, the axes are never swapped.
                uv.swapUV = false;
            }
            uv.Domain = PRCDomain.Read(prcReader);
            // The order is interleaved, both A values before both B values. Reading A and B per
            // axis would mismatch the stream.
            uv.ParameterizationOnUCoeffA = prcReader.ReadDouble("ParameterizationOnUCoeffA");
            uv.ParameterizationOnVCoeffA = prcReader.ReadDouble("ParameterizationOnVCoeffA");
            uv.ParameterizationOnUCoeffB = prcReader.ReadDouble("ParameterizationOnUCoeffB");
            uv.ParameterizationOnVCoeffB = prcReader.ReadDouble("ParameterizationOnVCoeffB");
            prcReader.Dedent("SurfaceUVParameterization");

            return uv;
        }

        internal void Write(PRCWriter pWriter, Boolean pWriteSwap = true)
        {
            if (pWriteSwap)
            {
                pWriter.WriteBoolean(swapUV);
            }
            Domain.Write(pWriter);
            pWriter.WriteDouble(ParameterizationOnUCoeffA);
            pWriter.WriteDouble(ParameterizationOnVCoeffA);
            pWriter.WriteDouble(ParameterizationOnUCoeffB);
            pWriter.WriteDouble(ParameterizationOnVCoeffB);
        }

        internal BBVector2 EvaluateImplicitParameters(BBVector2 pExplicitParam)
        {
            // Example: U coefficients A = 2, B = 1 and V coefficients A = 1, B = 0 map explicit
            // (3,4) to implicit (7,4). With swapUV set, the result is (4,7) instead, because the U
            // result goes to Y.
            BBVector2 ret = new BBVector2();
            if (!swapUV)
            {
                ret.X = ParameterizationOnUCoeffA * pExplicitParam.X + ParameterizationOnUCoeffB;
                ret.Y = ParameterizationOnVCoeffA * pExplicitParam.Y + ParameterizationOnVCoeffB;
            }
            else
            {
                ret.Y = ParameterizationOnUCoeffA * pExplicitParam.X + ParameterizationOnUCoeffB;
                ret.X = ParameterizationOnVCoeffA * pExplicitParam.Y + ParameterizationOnVCoeffB;
            }
            return ret;
        }

        internal BBVector2 EvaluateExplicitParameters(BBVector2 pImplicitParam)
        {
            if (!swapUV)
            {
                // Inverse of the map above: explicit = (implicit − B)/A. Example: implicit (7,4)
                // with those coefficients gives (3,4) back. A zero A gives an infinite or NaN
                // component under IEEE division.
                return new BBVector2((pImplicitParam.X - ParameterizationOnUCoeffB) / ParameterizationOnUCoeffA, (pImplicitParam.Y - ParameterizationOnVCoeffB) / ParameterizationOnVCoeffA);
            }
            else
            {
                // With a swap, implicit (4,7) gives ((7−1)/2, (4−0)/1) = (3,4), so the round trip
                // holds in both modes.
                return new BBVector2((pImplicitParam.Y - ParameterizationOnUCoeffB) / ParameterizationOnUCoeffA, (pImplicitParam.X - ParameterizationOnVCoeffB) / ParameterizationOnVCoeffA);
            }
        }

        internal BBVector2 GetImplicitDomainMax()
        {
            // Domain.Max is explicit. With a negative A its implicit image lies below that of
            // Domain.Min.
            return EvaluateImplicitParameters(Domain.Max);
        }

        internal BBVector2 GetImplicitDomainMin()
        {
            // Read uses this to find the curve parameter at zero rotation.
            return EvaluateImplicitParameters(Domain.Min);
        }
    }
}
