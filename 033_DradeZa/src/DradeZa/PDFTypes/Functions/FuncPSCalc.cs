using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Streams;
using Mirilix.Properties;

namespace DradeZa.PDFTypes.Functions
{
    /// <summary>Type 4 function (PostScript calculator) interpreter class.</summary>
    class FuncPSCalc : AFunction
    {
        #region Private Members
        /// <summary>PostScript interpreter.</summary>
        private PSInterpreter m_oPS;
        /// <summary>Data stream, need this as the dictionary part is included.</summary>
        private PDFStream m_oData;
        /// <summary>Parsed array of function commands.</summary>
        private List<PSObject> m_oCmds;

        /// <summary>Domain array.</summary>
        private float[] m_fDomain;
        /// <summary>Range array.</summary>
        private float[] m_fRange;
        /// <summary>Number of domain pairs (inputs).</summary>
        private int m_nDomainPairs;
        /// <summary>Number of range pairs (outputs).</summary>
        private int m_nRangePairs;
        #endregion

        #region Constructors
        /// <summary>Creates a new PostScript calculator (type 4 PDF Function) object.</summary>
        /// <param name="pDoc">Document containing the type 4 function object.</param>
        /// <param name="pStream">Stream containing the PostScript code.</param>
        public FuncPSCalc(Document pDoc, PDFStream pStream)
            : base(pDoc, pStream)
        {
            this.m_oData = pStream;
            
            // Initialize the object
            Init();
        }
        #endregion

        #region Private Methods
        /// <summary>Initialize this object</summary>
        private void Init()
        {
            // Read required domain
            PDFArray oDomain = (m_oData[KEY_DOMAIN] as PDFArray);
            int nLen = oDomain.Length;
            m_nDomainPairs = nLen / 2;
            m_fDomain = new float[nLen];
            for (int i = 0; i < nLen; i++)
            {
                m_fDomain[i] = (oDomain[i] as PDFNumber).ValueFloat;
            }

            // Read required range
            PDFArray oRange = (m_oData[KEY_RANGE] as PDFArray);
            nLen = oRange.Length;
            m_nRangePairs = nLen / 2;
            m_fRange = new float[nLen];
            for (int i = 0; i < nLen; i++)
            {
                m_fRange[i] = (oRange[i] as PDFNumber).ValueFloat;
            }

            // Parse the function commands
            System.IO.Stream oPsData = m_oData.DeCompress(this.m_oDoc);

            // Copy data to a dynamic buffer, we lack a PSReadStream that takes
            // a stream, because it would have to keep checking for the end of
            // the stream
            System.IO.MemoryStream oBuffer = new System.IO.MemoryStream();
            int nLast = 0;
            while (true)
            {
                nLast = oPsData.ReadByte();
                if (nLast == -1)
                    break;
                oBuffer.WriteByte((byte)nLast);
            }

            // Setup a read stream for optimization
            oBuffer.Position = 0; // rewind
            PSReadStream oPsStrm = new PSReadStream(oBuffer);

            // The interpreter
            m_oPS = new PSInterpreter();

            // Parse the function.
            m_oCmds = m_oPS.ParseFunction4Commands(oPsStrm);
        }
        #endregion

        #region Public Methods
        /// <summary>Calculates from the PostScript function.</summary>
        /// <param name="pInputs">The inputs to the function.</param>
        /// <returns>The calculated function.</returns>
        public override float[] Calculate(params float[] pInputs)
        {
            // Put it all in a try/finally to make sure we do not have anything
            // on the stack when we leave the function
            try
            {
                // Push the inputs to the stack
                int i;
                float f;
                for (i = 0; i < m_nDomainPairs; i++)
                {
                    f = Math.Min(Math.Max(pInputs[i], m_fDomain[2 * i]), m_fDomain[2 * i + 1]);
                    m_oPS.Push(new PSNumber((double)f));
                }
                // No need to do a 'reverse' here as it is done in the
                // RunFunction4Commands
                // Also, no need to check the number of arguments on the stack as 
                // we just pushed them all there.

                // Run the function
                m_oPS.RunFunction4Commands(m_oCmds);

                // Collect the results from the stack
                float[] fRetVals = new float[m_nRangePairs];
                for (i = m_nRangePairs - 1; i >= 0; i--)
                {
                    PSObject o = m_oPS.Pop();
                    // Blank PSNames are data, we will not allow empty PSNames to be
                    // treated as objects that specify actions
                    if (o is PSName && String.IsNullOrEmpty((o as PSName).Name))
                        o = m_oPS.Pop();
                    if (o is PSNumber)
                    {
                        fRetVals[i] = (float)(o as PSNumber).ValueFloat;
                        fRetVals[i] = Math.Min(Math.Max(fRetVals[i], m_fRange[2 * i]), m_fRange[2 * i + 1]);
                    }
                    else
                    {
                        // The results on the stack do not match the range
                        throw new InvalidOperationException(Resources.ErrMsgInvalidPostscriptCalculatorFuction);
                    }
                }

                // Return the results
                return fRetVals;
            }
            finally
            {
                m_oPS.Reset();
            }
        }
        #endregion

        #region Public Properties
        /// <summary>The number of inputs.</summary>
        public override int Inputs
        {
            get { return m_nDomainPairs; }
        }

        /// <summary>The number of outputs.</summary>
        public override int Outputs
        {
            get { return m_nRangePairs; }
        }

        /// <summary>The range.</summary>
        public override float[] Range
        {
            get { return m_fRange; }
        }
        #endregion
    }
}
