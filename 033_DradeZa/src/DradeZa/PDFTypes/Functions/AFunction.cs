using System;
using System.Linq;

namespace DradeZa.PDFTypes.Functions
{
    /// <summary>An abstract representation of a PDF function.</summary>
    abstract class AFunction
    {
        #region Constants
        /// <summary>Shared constant key for the FunctionType.</summary>
        public const string KEY_FUNCTIONTYPE = "FunctionType";
        /// <summary>Shared constant key for the function resource.</summary>
        public const string KEY_FUNCTION = "Function";
        /// <summary>Shared constant key for the Domain.</summary>
        public const string KEY_DOMAIN = "Domain";
        /// <summary>Shared constant key for the Range.</summary>
        public const string KEY_RANGE = "Range";
        #endregion

        #region Protected Constants
        /// <summary>Exponential Function</summary>
        protected const int EXPONENTIAL = 2;
        #endregion

        #region Protected Members
        /// <summary>The document that the function is attached to.</summary>
        protected Document m_oDoc;
        /// <summary>The resource dictionary describing this function.</summary>
        protected PDFDictionary m_oDict;
        #endregion

        #region Abstract Members
        /// <summary>Runs the function calculation.</summary>
        /// <param name="pInputs">The inputs for the function.</param>
        /// <returns>The output of the function.</returns>
        public abstract float[] Calculate(params float[] pInputs);
        /// <summary>The number of inputs.</summary>
        public abstract int Inputs { get; }
        /// <summary>The number of outputs.</summary>
        public abstract int Outputs { get; }
        /// <summary>The range for the function.</summary>
        public abstract float[] Range { get; }
        #endregion

        #region Public Static Methods
        /// <summary>Creates a function from the resource dictionary provided.</summary>
        /// <param name="pDoc">The PDF document (translation), usually the source.</param>
        /// <param name="pObj">The function object.</param>
        /// <returns>The new function.</returns>
        public static AFunction FromPDFObject(Document pDoc, PDFObject pObj)
        {
            // Translate the object
            pObj = pDoc.ovo(pObj);

            // See if it is a stream or a dictionary
            PDFStream oStream = pObj as PDFStream;
            PDFDictionary oDict = pObj as PDFDictionary;

            // Get the type
            PDFNumber oFuncType = oDict[KEY_FUNCTIONTYPE] as PDFNumber;
            switch (oFuncType.ValueInt)
            {
                case 0: // Sample function
                    return new FuncSample(pDoc, oStream);
                case EXPONENTIAL: // Exponential
                    return new FuncExpo(pDoc, oDict);
                case 3: // Stitching
                    return new FuncStitching(pDoc, oDict);
                case 4: // Postscript calculator
                    return new FuncPSCalc(pDoc, oStream);
            }

            // not found
            return null;
        }
        #endregion

        #region Constructors
        public AFunction(Document pDoc, PDFDictionary pDict)
        {
            this.m_oDoc = pDoc;
            this.m_oDict = pDict;
        }

        /// <summary>Creates a new functions for embedding.</summary>
        /// <param name="pDoc">The document that holds the function.</param>
        public AFunction(Document pDoc)
        {
            this.m_oDoc = pDoc;
        }
        #endregion

        #region Public Properties
        /// <summary>Gets the dictionary.</summary>
        public PDFDictionary Dict
        {
            get { return this.m_oDict; }
        }
        #endregion

        #region Protected Methods
        /// <summary>Linear interpolation function.</summary>
        /// <param name="pX">The value to be interpolated.</param>
        /// <param name="pXmin">The X-axis minimum.</param>
        /// <param name="pXmax">The X-axis maximum.</param>
        /// <param name="pYmin">The Y-axis minimum.</param>
        /// <param name="pYmax">The Y-axis maximum.</param>
        /// <returns>pX translated to the new Y scale.</returns>
        protected float Interpolate(
            float pX, float pXmin, float pXmax,
            float pYmin, float pYmax)
        {
            return pYmin + (pX - pXmin) * ((pYmax - pYmin) / (pXmax - pXmin));
        }
        #endregion
    }
}
