using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using DradeZa.Properties;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Streams;

namespace DradeZa.PDFTypes.Functions
{
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    internal class FuncPSCalc : AFunction
    {
        #region Private Variables

        /// <summary>
        /// The psinterpreter.
        /// </summary>
        private PSInterpreter m_oInterpreter;

        /// <summary>
        /// The stream instance.
        /// </summary>
        private PDFStream m_oStream;

        /// <summary>
        /// The PS Funciton 4 objects cache.
        /// </summary>
        private List<PSObject> m_oPSObjects;

        /// <summary>
        /// The domain.
        /// </summary>
        private float[] m_fDomain;

        /// <summary>
        /// The range.
        /// </summary>
        private float[] m_fRange;

        /// <summary>
        /// Number of inputs.
        /// </summary>
        private int m_iM;

        /// <summary>
        /// Number of returns.
        /// </summary>
        private int m_iN;
        #endregion // Private Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FuncPSCalc"/> class.
        /// </summary>
        /// <param name="pPtrResolver">The P ptr resolver.</param>
        /// <param name="pStream">The stream.</param>
        public FuncPSCalc(IXRefPtrResolver pPtrResolver, PDFStream pStream)
            : base(pPtrResolver, (PDFDictionary)pStream)
        {
            m_oStream = pStream;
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
             *      Range      : 2 * n Array of Number                               <NULL>
             */
            PDFArray domainArray = (PDFArray)m_oStream[KEY_DOMAIN];
            int domainLength = domainArray.Length;
            m_iM = domainLength / 2;
            m_fDomain = new float[domainLength];
            for (int i = 0; i < domainLength; i++)
            {
                m_fDomain[i] = ((PDFNumber)domainArray[i]).ValueFloat;
            }

            PDFArray rangeArray = (PDFArray)m_oStream[KEY_RANGE];
            int rangeLength = rangeArray.Length;
            m_iN = rangeLength / 2;

            m_fRange = new float[rangeLength];
            for (int i = 0; i < rangeLength; i++)
            {
                m_fRange[i] = ((PDFNumber)rangeArray[i]).ValueFloat;
            }

            // parse function 4 code
            Stream uncompressedStream = m_oStream.DeCompress(m_oPtrResolver);
            MemoryStream functionStream = new MemoryStream();
            int b = 0;
            while ((b = uncompressedStream.ReadByte()) != -1)
            {
                functionStream.WriteByte((byte)b);
            }

            // reset function cache reader
            functionStream.Position = 0;
            PSReadStream inputPSStream = new PSReadStream(functionStream);

            // get function 4 operation cache
            this.m_oInterpreter = new PSInterpreter();
            this.m_oPSObjects = this.m_oInterpreter.ParseFunction4Commands(inputPSStream);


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
            try
            {
                // push the inputs into po stack
                for (int i = 0; i < this.m_iM; i++)
                {
                    float fInput = Math.Min(Math.Max(pInputs[i], m_fDomain[2 * i]), m_fDomain[2 * i + 1]);
                    
                    // push the value into po stack
                    m_oInterpreter.Push(new PSNumber(fInput));
                }

                // run the func4 command set 
                m_oInterpreter.RunFunction4Commands(this.m_oPSObjects);

                // handle the results
                float[] results = new float[m_iN];
                for (int i = m_iN - 1; i >= 0; i--)
                {
                    // pop the result values from the stack
                    PSObject result = m_oInterpreter.Pop();

                    if (result is PSName && String.IsNullOrEmpty((result as PSName).Name))
                    {
                        result = m_oInterpreter.Pop();
                    }

                    if (result is PSNumber)
                    {
                        results[i] = ((PSNumber)result).ValueFloat;

                        // process results just incase
                        results[i] = Math.Min(Math.Max(results[i], m_fRange[2 * i]), m_fRange[2 * i + 1]);
                    }
                    else
                    {
                        throw new InvalidOperationException(Resources.ErrMsgInvalidPostscriptCalculatorFuction);
                    }
                }

                return results;
            }
            finally
            {
                // reset the function pool
                m_oInterpreter.Reset();
            }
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
                return m_iM;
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
                return m_iN;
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
