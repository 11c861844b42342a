using System;

namespace DradeZa.PDFTypes.Functions
{
    /// <summary>
    ///  Abstract Postscript function class
    /// </summary>
    internal abstract class AFunction
    {
        public const string KEY_FUNCTIONTYPE = "FunctionType";
        public const string KEY_FUNCTION = "Function";
        public const string KEY_DOMAIN = "Domain";
        public const string KEY_RANGE = "Range";

        //Function Types
        private const int SAMPLED = 0;
        protected const int EXPONENTIAL = 2;
        private const int STITCHING = 3;
        private const int POSTSCRIPTCALC = 4;

        protected IXRefPtrResolver m_oPtrResolver;
        protected PDFDictionary m_oDict;

        /// <summary>
        /// Abstract method for calculation this functions response to the
        /// given inputs
        /// </summary>
        /// <param name="pInputs">Input variables, amount must match Inputs</param>
        /// <returns>Calculated response, amount will match this.Outputs</returns>
        public abstract float[] Calculate(params float[] pInputs);

        public abstract int Inputs { get; }

        public abstract int Outputs { get; }

        public abstract float[] Range { get; }

        /// <summary>
        /// Initializes the Function
        /// </summary>
        /// <param name="pPtrResolver"></param>
        public static AFunction FromPDFObject(IXRefPtrResolver pPtrResolver, PDFObject pObj)
        {
            pObj = pPtrResolver.GetXRefItem(pObj);
            PDFStream oStream = pObj as PDFStream;
            PDFDictionary oDict = pObj as PDFDictionary;
            PDFNumber oType = oDict[KEY_FUNCTIONTYPE] as PDFNumber;

            switch (oType.ValueInt)
            {
                case SAMPLED:     // Sampled function
                    return new FuncSample(pPtrResolver, oStream);

                case EXPONENTIAL: // Exponential Interpolation function
                    return new FuncExpo(pPtrResolver, oDict);

                case STITCHING:   // Stitching function
                    return new FuncStitching(pPtrResolver, oDict);
        
                case POSTSCRIPTCALC: // Postscript calculator
                    return new FuncPSCalc(pPtrResolver, oStream);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Initialize the function
        /// </summary>
        public AFunction(IXRefPtrResolver pPtrResolver, PDFDictionary pDict)
        {
            m_oPtrResolver = pPtrResolver;
            m_oDict = pDict;
        }

        /// <summary>
        /// Initialize the function
        /// </summary>
        public AFunction(IXRefPtrResolver pPtrResolver)
        {
            m_oPtrResolver = pPtrResolver;
        }

        public PDFDictionary Dict
        {
            get { return m_oDict; }
        }

        /// <summary>
        /// Return the linear interpolation of Pdf function.
        /// </summary>
        /// <param name="pX">Value to be interpolated</param>
        /// <param name="pXmin">Minimum value of x range</param>
        /// <param name="pXmax">Maximum value of x range</param>
        /// <param name="pYmin">Minimum value of y range</param>
        /// <param name="pYmax">Maximum value of y range</param>
        /// <returns>Result of linear interpolation</returns>
        protected float Interpolate(float pX, float pXmin, float pXmax, float pYmin, float pYmax)
        {
            return pYmin + (pX - pXmin) * ((pYmax - pYmin)/(pXmax - pXmin));
        }
    }
}
