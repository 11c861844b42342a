/*
 * Holds an affine remapping of a surface's two parameters, each scaled by a coefficient A and
 * offset by a coefficient B, with an optional swap of the two outputs, along with the PRCDomain it
 * applies to. ReadPRCSurfaceUVParameterization and WriteSurfaceUVParameterization use the same
 * field order: swap flag, domain, U A, V A, U B, V B. Both must be called with the same swap-flag
 * choice, or the stream falls out of step. ApplyUVParam maps a point forward and
 * ApplyInverseUVParam undoes it. GetMinUV and GetMaxUV run the domain's Min and Max through the
 * forward map.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
    public class PRCSurfaceUVParameterization
    {
        /// <summary>
        /// When true, the mapped U value is stored in Y and the mapped V value in X, as done in
        /// ApplyUVParam.
        /// </summary>
        bool mbSwapUV;
        PRCDomain moDomain;
        double mdParameterizationOnUCoeffA;
        double mdParameterizationOnVCoeffA;
        double mdParameterizationOnUCoeffB;
        double mdParameterizationOnVCoeffB;

        #region Public Properties

        public bool swapUV
        {
            get { return mbSwapUV; }
            private set { mbSwapUV = value; }
        }

        public PRCDomain Domain
        {
            get { return moDomain; }
            private set  { moDomain = value; }
        }

        public double ParameterizationOnUCoeffA
        {
            get { return mdParameterizationOnUCoeffA; }
            private set { mdParameterizationOnUCoeffA = value; }
        }

        public double ParameterizationOnVCoeffA
        {
            get { return mdParameterizationOnVCoeffA; }
            private set { mdParameterizationOnVCoeffA = value; }
        }

        public double ParameterizationOnUCoeffB
        {
            get { return mdParameterizationOnUCoeffB; }
            private set { mdParameterizationOnUCoeffB = value; }
        }

        public double ParameterizationOnVCoeffB
        {
            get { return mdParameterizationOnVCoeffB; }
            private set { mdParameterizationOnVCoeffB = value; }
        }

        #endregion

        #region Constructors

        public PRCSurfaceUVParameterization()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// When bWriteSwapFlag is false, no boolean is read and swapUV is forced to false, so the
        /// caller's knowledge of the stream layout decides whether the flag is present.
        /// </summary>
        internal static PRCSurfaceUVParameterization ReadPRCSurfaceUVParameterization(PRCReader pReader, 
                                                                                      bool bWriteSwapFlag = true)
        {
            // http://www.prcformat.com/table-of-contents/geometry/surface-data-unification/uv-parametrizations/
            PRCSurfaceUVParameterization oResult = new PRCSurfaceUVParameterization();

            pReader.Indent("SurfaceUVParameterization");
            if (bWriteSwapFlag)
            { oResult.swapUV = pReader.ReadBoolean("SwapUV"); }
            else
            { oResult.swapUV = false; }
            // The domain is read before the four coefficients, matching the write order, so the
            // two methods must change together.
            oResult.Domain = PRCDomain.ReadPRCDomain(pReader);
            oResult.ParameterizationOnUCoeffA = pReader.ReadDouble("ParameterizationOnUCoeffA");
            oResult.ParameterizationOnVCoeffA = pReader.ReadDouble("ParameterizationOnVCoeffA");
            oResult.ParameterizationOnUCoeffB = pReader.ReadDouble("ParameterizationOnUCoeffB");
            oResult.ParameterizationOnVCoeffB = pReader.ReadDouble("ParameterizationOnVCoeffB");
            pReader.Dedent("SurfaceUVParameterization");

            return oResult;
        }

        /// <summary>
        /// Mirrors the read order. With bWriteSwapFlag false nothing is written for swapUV, so the
        /// matching read must also be told to skip it.
        /// </summary>
        internal void WriteSurfaceUVParameterization(PRCWriter pWriter, bool bWriteSwapFlag = true)
        {
            // http://www.prcformat.com/table-of-contents/geometry/surface-data-unification/uv-parametrizations/

            if (bWriteSwapFlag)
            { pWriter.WriteBoolean(this.swapUV); }

            this.Domain.WritePRCDomain(pWriter);
            pWriter.WriteDouble(this.ParameterizationOnUCoeffA);
            pWriter.WriteDouble(this.ParameterizationOnVCoeffA);
            pWriter.WriteDouble(this.ParameterizationOnUCoeffB);
            pWriter.WriteDouble(this.ParameterizationOnVCoeffB);
        }

        /// <summary>
        /// Computes u' = UA*u + UB and v' = VA*v + VB. For example, UA 2, UB 1 and u 3 give 7. With
        /// swapUV set, that 7 goes to Y and v' goes to X.
        /// </summary>
        internal BBVector2 ApplyUVParam(BBVector2 uv)
        {
            // from AdobeÂ® 3D PDF Prc Format 7.2

            BBVector2 result = new BBVector2();

            if (!this.swapUV)
            {
                result.X = this.ParameterizationOnUCoeffA * uv.X + this.ParameterizationOnUCoeffB;
                result.Y = this.ParameterizationOnVCoeffA * uv.Y + this.ParameterizationOnVCoeffB;
            }
            else
            {
                result.Y = this.ParameterizationOnUCoeffA * uv.X + this.ParameterizationOnUCoeffB;
                result.X = this.ParameterizationOnVCoeffA * uv.Y + this.ParameterizationOnVCoeffB;
            }

            return result;
        }

        /// <summary>
        /// Solves the forward map back for its input. Without swap, X yields u and Y yields v. With
        /// swap the roles flip, so Y is solved with the U coefficients and X with the V ones. A
        /// zero A coefficient gives an infinite or NaN component under double division rather than
        /// an exception.
        /// </summary>
        internal BBVector2 ApplyInverseUVParam(BBVector2 uv)
        {
            // from AdobeÂ® 3D PDF Prc Format 7.2

            if (!this.swapUV)
            {
                return new BBVector2((uv.X - this.ParameterizationOnUCoeffB) / this.ParameterizationOnUCoeffA,
                                     (uv.Y - this.ParameterizationOnVCoeffB) / this.ParameterizationOnVCoeffA);
            }
            return new BBVector2((uv.Y - this.ParameterizationOnUCoeffB) / this.ParameterizationOnUCoeffA,
                                 (uv.X - this.ParameterizationOnVCoeffB) / this.ParameterizationOnVCoeffA);
        }

        /// <summary>
        /// Maps the domain maximum forward. Under a negative A coefficient, the result can be
        /// smaller than the one GetMinUV returns.
        /// </summary>
        internal BBVector2 GetMaxUV()
        {
            return this.ApplyUVParam(this.Domain.Max);
        }

        internal BBVector2 GetMinUV()
        {
            return this.ApplyUVParam(this.Domain.Min);
        }

        #endregion
    }
}
