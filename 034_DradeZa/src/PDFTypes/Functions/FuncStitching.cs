using System;
using System.Diagnostics.CodeAnalysis;
using DradeZa.Properties;

namespace DradeZa.PDFTypes.Functions
{
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors"),
     SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    internal class FuncStitching : AFunction
    {
        #region Private Constants

        /// <summary>
        /// Key for Functions.
        /// </summary>
        private const string KEY_FUNCTIONS = "Functions";

        /// <summary>
        /// Key for Bounds.
        /// </summary>
        private const string KEY_BOUNDS = "Bounds";

        /// <summary>
        /// Key for Encode.
        /// </summary>
        private const string KEY_ENCODE = "Encode";

        #endregion // Private Constants

        #region Private Variables
        /// <summary>
        /// The domain.
        /// </summary>
        private float[] m_fDomain;

        /// <summary>
        /// The range.
        /// </summary>
        private float[] m_fRange;

        /// <summary>
        /// Array of sub-functions.
        /// </summary>
        private AFunction[] m_oFunctions;

        /// <summary>
        /// Number of functions.
        /// </summary>
        private int m_iK;

        /// <summary>
        /// Number of parameters in each function.
        /// </summary>
        private int m_iCount;

        /// <summary>
        /// Array of bounds.
        /// </summary>
        private float[] m_fBounds;

        /// <summary>
        /// Array of encodings.
        /// </summary>
        private float[] m_fEncode;
        #endregion // Private Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FuncStitching"/> class.
        /// </summary>
        /// <param name="pPtrResolver">The ptr resolver.</param>
        /// <param name="pDict">The Function dictionary.</param>
        public FuncStitching(IXRefPtrResolver pPtrResolver, PDFDictionary pDict)
            : base(pPtrResolver, pDict)
        {
            Parse();
        }

        #endregion // Constructors

        #region Private Operations

        /// <summary>
        /// Parse the PDF function into internal variables.
        /// </summary>
        private void Parse()
        {
            /* Function Dictionary :
             * Required :
             *      Domain      : 2 Array of Number
             *      Functions      : (k) Array of Ptr
             *      Bounds      : (k - 1) Array of Number
             *      Encode      : (2 * k) Array of Number
             * Optional :
             *      Range       : 2 * n Array of Number                               <NULL>
             */
            PDFArray domainArray = (PDFArray)m_oDict[KEY_DOMAIN];
            int domainLength = domainArray.Length;
            m_fDomain = new float[domainLength];
            for (int i = 0; i < domainLength; i++)
            {
                m_fDomain[i] = ((PDFNumber)domainArray[i]).ValueFloat;
            }

            PDFArray rangeArray = (PDFArray)m_oDict[KEY_RANGE];
            if (rangeArray != null)
            {
                int rangeLength = rangeArray.Length;
                m_fRange = new float[rangeLength];
                for (int i = 0; i < rangeLength; i++)
                {
                    m_fRange[i] = ((PDFNumber)rangeArray[i]).ValueFloat;
                }
            }
            else
            {
                m_fRange = null;
            }

            PDFArray functionsArray = (PDFArray)m_oPtrResolver.GetXRefItem(m_oDict[KEY_FUNCTIONS]);
            m_iK = functionsArray.Length;
            m_oFunctions = new AFunction[m_iK];
            for (int i = 0; i < m_iK; i++)
            {
                AFunction func = FromPDFObject(m_oPtrResolver, functionsArray[i]);
                m_oFunctions[i] = func;
            }
            m_iCount = m_oFunctions[0].Outputs;

            PDFArray boundsArray = (PDFArray)m_oPtrResolver.GetXRefItem(m_oDict[KEY_BOUNDS]);
            if (boundsArray != null)
            {
                int boundsLength = boundsArray.Length;
                m_fBounds = new float[boundsLength];
                for (int i = 0; i < boundsLength; i++)
                {
                    m_fBounds[i] = ((PDFNumber)boundsArray[i]).ValueFloat;
                }
            }

            PDFArray encodeArray = (PDFArray)m_oPtrResolver.GetXRefItem(m_oDict[KEY_ENCODE]);
            int encodeLength = encodeArray.Length;
            m_fEncode = new float[encodeLength];
            for (int i = 0; i < encodeLength; i++)
            {
                m_fEncode[i] = ((PDFNumber)encodeArray[i]).ValueFloat;
            }
        }

        #endregion // Private Operations

        #region Operations

        /// <summary>
        /// Executes this function upon the given inputs.
        /// </summary>
        /// <param name="pInputs">The inputs.</param>
        /// <returns>Array of result value.</returns>
        public override float[] Calculate(params float[] pInputs)
        {
            int k = 0;
            float fInput = Math.Min(Math.Max(pInputs[0], m_fDomain[0]), m_fDomain[1]);
            if (m_iK > 1)
            {
                for (int i = 0; i < m_iK; i++)
                {
                    if (i == 0)
                    {
                        if (m_fDomain[0] <= fInput && fInput < m_fBounds[0])
                        {
                            k = 0;
                            break;
                        }
                    }
                    else if (i == m_iK - 1)
                    {
                        if (m_fBounds[i - 1] <= fInput && fInput <= m_fDomain[1])
                        {
                            k = i;
                            break;
                        }
                    }
                    else if (m_fBounds[i - 1] <= fInput && fInput < m_fBounds[i])
                    {
                        k = i;
                        break;
                    }
                }
            }

            float subDomain0, subDomain1;
            if (k == 0 || m_iK == 1)
            {
                subDomain0 = m_fDomain[0];
            }
            else
            {
                subDomain0 = m_fBounds[k - 1];
            }

            if (k == m_iK - 1 || m_iK == 1)
            {
                subDomain1 = m_fDomain[1];
            }
            else
            {
                subDomain1 = m_fBounds[k];
            }

            float subMin = m_fEncode[2 * k];
            float subMax = m_fEncode[2 * k + 1];
            float fSubInput = Interpolate(fInput, subDomain0, subDomain1, subMin, subMax);

            return m_oFunctions[k].Calculate(fSubInput);
        }

        #endregion // Operations

        #region Properties

        /// <summary>
        /// Gets the number of inputs to the function.
        /// </summary>
        /// <value>The number of inputs to the function.</value>
        public override int Inputs
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Gets the number of outputs.
        /// </summary>
        /// <value>The number of outputs.</value>
        public override int Outputs
        {
            get
            {
                return m_iCount;
            }
        }

        /// <summary>
        /// Gets the range.
        /// </summary>
        /// <value>The range.</value>
        public override float[] Range
        {
            get
            {
                return m_fRange;
            }
        }

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        /// <value>The bounds.</value>
        public float[] Bounds
        {
            get
            {
                return m_fBounds;
            }
        }

        /// <summary>
        /// Gets the domain.
        /// </summary>
        /// <value>The domain.</value>
        public float[] Domain
        {
            get
            {
                return m_fDomain;
            }
        }

        #endregion // Properties
    }
}
