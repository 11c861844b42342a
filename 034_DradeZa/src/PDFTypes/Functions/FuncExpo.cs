using System;
using System.Diagnostics.CodeAnalysis;
using DradeZa.Properties;

namespace DradeZa.PDFTypes.Functions
{
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    internal class FuncExpo : AFunction
    {
        #region Public Constants

        /// <summary>
        /// Key for C0.
        /// </summary>
        public const string KEY_C0 = "C0";

        /// <summary>
        /// Key for C1.
        /// </summary>
        public const string KEY_C1 = "C1";

        /// <summary>
        /// Key for N.
        /// </summary>
        public const string KEY_N = "N";

        #endregion // Public Constants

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
        /// Array of C0 constants.
        /// </summary>
        private float[] m_fC0;

        /// <summary>
        /// Array of C1 constatns.
        /// </summary>
        private float[] m_fC1;

        /// <summary>
        /// Interpolation exponent.
        /// </summary>
        private float m_fN;

        /// <summary>
        /// Number of parameters in the function.
        /// </summary>
        private int m_iCount;

        #endregion // Private Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FuncExpo"/> class.
        /// </summary>
        /// <param name="pPtrResolver">The ptr resolver.</param>
        /// <param name="pDict">The Function dictionary.</param>
        public FuncExpo(IXRefPtrResolver pPtrResolver, PDFDictionary pDict)
            : base(pPtrResolver, pDict)
        {
            Parse();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FuncExpo"/> class.
        /// </summary>
        /// <param name="pPtrResolver">The ptr resolver.</param>
        /// <param name="pDomain">The domain.</param>
        /// <param name="pC0">Array of C0 constants.</param>
        /// <param name="pC1">Array of C1 constatns.</param>
        /// <param name="pN"> Interpolation exponent.</param>
        public FuncExpo(IXRefPtrResolver pPtrResolver, float[] pDomain, float[] pC0,
             float[] pC1, float pN)
            : base(pPtrResolver)
        {
            m_oDict = new PDFDictionary();
            m_oDict["Type"] = new PDFName(KEY_FUNCTION, false);

            m_oDict[KEY_FUNCTIONTYPE] = new PDFNumberInt(2);

            // the domain
            PDFArray domainArray = new PDFArray();
            foreach (float f in pDomain)
            {
                domainArray.Add(new PDFNumberFloat(f));
            }
            m_oDict[KEY_DOMAIN] = domainArray;

            // the c0
            PDFArray c0Array = new PDFArray();
            foreach (float f in pC0)
            {
                c0Array.Add(new PDFNumberFloat(f));
            }
            m_oDict[KEY_C0] = c0Array;

            // the c1
            PDFArray c1Array = new PDFArray();
            foreach (float f in pC1)
            {
                c1Array.Add(new PDFNumberFloat(f));
            }
            m_oDict[KEY_C1] = c1Array;

            // the N
            m_oDict["N"] = new PDFNumberFloat(pN);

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
             *      Domain      : 2 * m Array of Number
             * Optional :
             *      Range       : 2 * n Array of Number                               <NULL>
             *      C0          : n Array of Number                                     0.0
             *      C1          : n Array of Number                                     1.0
             *      N           : 1 Number                              (Required)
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
                m_iCount = rangeLength / 2;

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

            PDFArray c0Array = (PDFArray)m_oDict[KEY_C0];
            PDFArray c1Array = (PDFArray)m_oDict[KEY_C1];
            if (c0Array != null && c1Array != null && c0Array.Length == c1Array.Length)
            {
                m_iCount = c0Array.Length;
                m_fC0 = new float[m_iCount];
                m_fC1 = new float[m_iCount];
                for (int i = 0; i < m_iCount; i++)
                {
                    m_fC0[i] = ((PDFNumber)c0Array[i]).ValueFloat;
                    m_fC1[i] = ((PDFNumber)c1Array[i]).ValueFloat;
                }
            }
            else
            {
                if (c0Array != null && c0Array.Length == 1)
                {
                    m_fC0 = new float[] { ((PDFNumber)c0Array[0]).ValueFloat };
                }
                else
                {
                    m_fC0 = new float[1];
                }

                if (c1Array != null && c1Array.Length == 1)
                {
                    m_fC1 = new float[] { ((PDFNumber)c1Array[0]).ValueFloat };
                }
                else
                {
                    m_fC1 = new float[] { 1f };
                }
                m_iCount = 1;
            }

            PDFNumber pdfn = (PDFNumber)m_oDict["N"];
            m_fN = pdfn.ValueFloat;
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
            float fInput = pInputs[0];
            float[] results = new float[m_iCount];

            fInput = Math.Min(Math.Max(fInput, m_fDomain[0]), m_fDomain[1]);
            for (int i = 0; i < m_iCount; i++)
            {
                results[i] = m_fC0[i] + (float)Math.Pow(fInput, m_fN) * (m_fC1[i] - m_fC0[i]);
                
                if (m_fRange != null)
                {
                    results[i] = Math.Min(Math.Max(results[i], m_fRange[2 * i]), m_fRange[2 * i + 1]);
                }
            }

            return results;
        }

        /// <summary>
        /// Determines whether the specified num is integer.
        /// </summary>
        /// <param name="pNum">The p num.</param>
        /// <returns>
        ///    <c>true</c> if the specified num is integer; otherwise, <c>false</c>.
        /// </returns>
        private bool IsInteger(float pNum)
        {
            return pNum - (float)Math.Round(pNum) == 0 ? true : false;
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

        #endregion // Properties
    }
}
