using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFTypes.Functions
{
    /// <summary>Type 2 exponential PDF function.</summary>
    class FuncExpo : AFunction
    {
        #region Public Constants
        /// <summary>Constant key for C0</summary>
        public const string KEY_C0 = "C0";
        /// <summary>Constant key for C1</summary>
        public const string KEY_C1 = "C1";
        /// <summary>Constant key for N</summary>
        public const string KEY_N = "N";
        #endregion

        #region Private Members
        /// <summary>Domain array.</summary>
        private float[] m_fDomain;
        /// <summary>Range array.</summary>
        private float[] m_fRange;
        /// <summary>C0 array.</summary>
        private float[] m_fC0;
        /// <summary>C1 array.</summary>
        private float[] m_fC1;
        /// <summary>Number of outputs.</summary>
        private int m_nOutputs;
        /// <summary>Exponent.</summary>
        private float m_fN;
        #endregion

        #region Constructors
        /// <summary>Creates a type 2 exponential function from the provided dictionary.</summary>
        /// <param name="pDoc">Document containing the function.</param>
        /// <param name="pDict">Dictionary describing the function.</param>
        public FuncExpo(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {
            Init();
        }

        /// <summary>Creates a type 2 exponential function from others.</summary>
        /// <param name="pDoc">The document that will contain the function.</param>
        /// <param name="pDomain">The domain array.</param>
        /// <param name="pC0">The C0 array.</param>
        /// <param name="pC1">The C1 array.</param>
        /// <param name="pN">The value of N.</param>
        public FuncExpo(Document pDoc, float[] pDomain, float[] pC0, float[] pC1, float pN)
            : base(pDoc)
        {
            m_oDict = new PDFDictionary();
            m_oDict["Type"] = new PDFName(AFunction.KEY_FUNCTION, false);
            m_oDict[AFunction.KEY_FUNCTIONTYPE] = new PDFNumber(2);

            // Setup domain
            PDFArray oDomain = new PDFArray();
            foreach (float f in pDomain)
                oDomain.Add(new PDFNumber(f));
            m_oDict[KEY_DOMAIN] = oDomain;

            // Setup c0.
            PDFArray oC0 = new PDFArray();
            foreach (float f in pC0)
                oC0.Add(new PDFNumber(f));
            m_oDict[KEY_C0] = oC0;

            // Setup C1
            PDFArray oC1 = new PDFArray();
            foreach (float f in pC1)
                oC1.Add(new PDFNumber(f));
            m_oDict[KEY_C1] = oC1;

            // Setup N
            m_oDict[KEY_N] = new PDFNumber(pN);

            // Init it all
            Init();
        }
        #endregion

        #region Private Methods
        /// <summary>Performs the shared initialization of the function members.</summary>
        private void Init()
        {
            // Read required domain
            PDFArray oDomain = (m_oDict[KEY_DOMAIN] as PDFArray);
            int nLen = oDomain.Length;
            m_fDomain = new float[nLen];
            for (int i = 0; i < nLen; i++)
            {
                m_fDomain[i] = (oDomain[i] as PDFNumber).ValueFloat;
            }

            // Read range
            PDFArray oRange = (m_oDict[KEY_RANGE] as PDFArray);
            if (oRange != null)
            {
                nLen = oRange.Length;
                m_nOutputs = nLen / 2;
                m_fRange = new float[nLen];
                for (int i = 0; i < nLen; i++)
                {
                    m_fRange[i] = (oRange[i] as PDFNumber).ValueFloat;
                }
            }
            else
            {
                m_fRange = null;
            }

            // Find out number of c0 and c1 (they must be equal because cannot be
            // more range values than the output number.)
            PDFArray oC0 = (m_oDict[KEY_C0] as PDFArray);
            PDFArray oC1 = (m_oDict[KEY_C1] as PDFArray);
            if (oC0 != null && oC1 != null && oC0.Length == oC1.Length)
            {
                this.m_nOutputs = oC0.Length;
                m_fC0 = new float[m_nOutputs];
                m_fC1 = new float[m_nOutputs];
                for (int i = 0; i < m_nOutputs; i++)
                {
                    m_fC0[i] = (oC0[i] as PDFNumber).ValueFloat;
                    m_fC1[i] = (oC1[i] as PDFNumber).ValueFloat;
                }
            }
            else
            {
                m_fC0 = new float[] { 0 };
                m_fC1 = new float[] { 1 };
                m_nOutputs = 1;
            }

            // Read N
            PDFNumber oN = (m_oDict[KEY_N] as PDFNumber);
            this.m_fN = oN.ValueFloat;
        }
        #endregion

        #region Public Methods
        /// <summary>Calculates from the type 2 exponential function.</summary>
        /// <param name="pInputs">The inputs to the function.</param>
        /// <returns>The calculated function.</returns>
        public override float[] Calculate(params float[] pInputs)
        {
            // Setup X
            float fX = pInputs[0];

            // Initialize N
            float[] fN = new float[m_nOutputs];

            // Restrict first
            fX = Math.Min(Math.Max(fX, m_fDomain[0]), m_fDomain[1]);

            // Run the calc.
            for (int i = 0; i < m_nOutputs; i++)
            {
                fN[i] = m_fC0[i] + (float)Math.Pow(fX, m_fN) * (m_fC1[i] - m_fC0[i]);

                // Do checks only if Range is set
                if (m_fRange != null)
                {
                    fN[i] = Math.Min(Math.Max(fN[i], m_fRange[2 * i]), m_fRange[2 * i + 1]);
                }
            }

            // We are done
            return fN;
        }

        /// <summary>Helper to see if we have an integer.</summary>
        /// <param name="f">The value.</param>
        /// <returns>True if the value has no fractional part.</returns>
        private bool IntValue(float f)
        {
            return ((f - (float)Math.Round(f)) == 0);
        }
        #endregion

        #region Public Properties
        /// <summary>The number of inputs.</summary>
        public override int Inputs
        {
            get { return 1; }
        }

        /// <summary>The number of outputs.</summary>
        public override int Outputs
        {
            get { return this.m_nOutputs; }
        }

        /// <summary>The range.</summary>
        public override float[] Range
        {
            get { return this.m_fRange; }
        }
        #endregion
    }
}
