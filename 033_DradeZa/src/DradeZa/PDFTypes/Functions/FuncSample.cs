using System;
using System.Linq;

namespace DradeZa.PDFTypes.Functions
{
    /// <summary>Type 0 PDF sample function.</summary>
    class FuncSample : AFunction
    {
        #region Public Constants
        /// <summary>A constant key for Size.</summary>
        public const string KEY_SIZE = "Size";
        /// <summary>A constant key for the number of bits per sample.</summary>
        public const string KEY_BITSPERSAMPLE = "BitsPerSample";
        /// <summary>A constant key for the order of the interpolation.</summary>
        public const string KEY_ORDER = "Order";
        /// <summary>A constant key for the Encode</summary>
        public const string KEY_ENCODE = "Encode";
        /// <summary>A constant key for Decode.</summary>
        public const string KEY_DECODE = "Decode";
        #endregion

        #region Private Members
        /// <summary>The sample stream.</summary>
        private PDFStream m_oSample;
        /// <summary>The domain to read the sample values from.</summary>
        private float[] m_fDomain;
        /// <summary>The range that we are required to return.</summary>
        private float[] m_fRange;
        /// <summary>The number of output values desired.</summary>
        private int m_nOutputs;
        /// <summary>The number of inputs.</summary>
        private int m_nInputs;
        /// <summary>Number of samples in each input dimension.</summary>
        private int[] m_nSize;
        /// <summary>Number of bits per sample.</summary>
        private int m_nBPS;
        /// <summary>The order of interpolation.</summary>
        private int m_nOrder;
        /// <summary>The encoding array.</summary>
        private float[] m_fEncode;
        /// <summary>The decoding array.</summary>
        private float[] m_fDecode;
        /// <summary>The sample data.</summary>
        private byte[] m_bData;
        #endregion

        #region Constructors
        /// <summary>Creates a new PDF type 0 sample function.</summary>
        /// <param name="pDoc">The document that contains the sample function.</param>
        /// <param name="pStream">The stream that contains the sample function.</param>
        public FuncSample(Document pDoc, PDFStream pStream)
            : base(pDoc, pStream)
        {
            this.m_oSample = pStream;

            // Initialize the object
            Init();
        }
        #endregion

        #region Private Methods
        /// <summary>Initialize the sample function.</summary>
        private void Init()
        {
            // Read required domain
            PDFArray oDomain = (m_oSample[KEY_DOMAIN] as PDFArray);
            int nLen = oDomain.Length;
            m_fDomain = new float[nLen];
            for (int i = 0; i < nLen; i++)
            {
                m_fDomain[i] = (oDomain[i] as PDFNumber).ValueFloat;
            }

            // Read required range
            PDFArray oRange = (m_oSample[KEY_RANGE] as PDFArray);
            nLen = oRange.Length;
            m_nOutputs = nLen / 2;
            m_fRange = new float[nLen];
            for (int i = 0; i < nLen; i++)
            {
                m_fRange[i] = (oRange[i] as PDFNumber).ValueFloat;
            }

            // Read required size (number of samples in each input dimension)
            PDFArray oSize = (m_oSample[KEY_SIZE] as PDFArray);
            this.m_nInputs = oSize.Length;
            this.m_nSize = new int[m_nInputs];
            for (int i = 0; i < m_nInputs; i++)
            {
                m_nSize[i] = (oSize[i] as PDFNumber).ValueInt;
                if (m_nSize[i] < 1)
                    throw new System.IO.InvalidDataException();
            }

            // Read required bits per sample
            PDFNumber oBPS = (m_oSample[KEY_BITSPERSAMPLE] as PDFNumber);
            this.m_nBPS = oBPS.ValueInt;
            if (this.m_nBPS < 1 || this.m_nBPS > 32)
                throw new System.IO.InvalidDataException();

            // Read optional order
            PDFNumber oOrder = (m_oSample[KEY_ORDER] as PDFNumber);
            if (oOrder != null)
                this.m_nOrder = oOrder.ValueInt;
            else
                this.m_nOrder = 1;// default

            // Read optional encode
            PDFArray oEncode = (m_oSample[KEY_ENCODE] as PDFArray);
            if (oEncode != null)
            {
                nLen = oEncode.Length;
                this.m_fEncode = new float[nLen];
                for (int i = 0; i < nLen; i++)
                {
                    m_fEncode[i] = (oEncode[i] as PDFNumber).ValueFloat;
                }
            }
            else // set to default 0..nSize[i] - 1
            {
                nLen = 2 * m_nInputs;
                this.m_fEncode = new float[nLen];
                for (int i = 0; i < nLen; i += 2)
                {
                    m_fEncode[i] = 0;
                    m_fEncode[i + 1] = this.m_nSize[i / 2] - 1;
                }
            }

            // Read optional decode
            PDFArray oDecode = (m_oSample[KEY_DECODE] as PDFArray);
            if (oDecode != null)
            {
                nLen = oDecode.Length;
                this.m_fDecode = new float[nLen];
                for (int i = 0; i < nLen; i++)
                {
                    m_fDecode[i] = (oDecode[i] as PDFNumber).ValueFloat;
                }
            }
            else // set to range
            {
                this.m_fDecode = new float[this.m_fRange.Length];
                for (int i = 0; i < this.m_fRange.Length; i++)
                {
                    m_fDecode[i] = this.m_fRange[i];
                }
            }

            // Read the samples for the function
            System.IO.Stream oSample = m_oSample.DeCompress(this.m_oDoc);

            // Calculate the total number of samples
            long nSampleCount = 1;
            for (int i = 0; i < this.m_nSize.Length; i++)
            {
                nSampleCount *= this.m_nSize[i];
                if (nSampleCount > int.MaxValue)
                    throw new System.IO.InvalidDataException();
            }

            // Calculate the actual number of bytes to read as we can have
            // partial bytes, rounded up
            long nBits = nSampleCount * this.m_nBPS;
            if (this.m_nOutputs > 0 && nBits > (8L * int.MaxValue - 7) / this.m_nOutputs)
                throw new System.IO.InvalidDataException();
            int nBytes = (int)((nBits * this.m_nOutputs + 7) / 8);

            // Initialize the sample buffer
            this.m_bData = new byte[nBytes];

            // Read all samples
            int nLast = -1;
            int nRead = 0;
            for (; nRead != nBytes && nLast != 0; nRead += nLast)
            {
                nLast = oSample.Read(this.m_bData, nRead, nBytes - nRead);
            }
            nBytes = nRead;    // Avail no
        }
        #endregion

        #region Public Methods
        /// <summary>Performs the calculation for the PDF sample function. </summary>
        /// <param name="pInputs">The inputs to the function.</param>
        /// <returns>The calculated values.</returns>
        public override float[] Calculate(params float[] pInputs)
        {
            // Check sanity of function
            if (pInputs.Length != this.m_nInputs)
            {
                // This should never happen, internal error
                throw new System.ArgumentException(Properties.Resources.ErrMsgInputCountDoesNotMatch);
            }

            // Setup the outputs
            float[] fOut = new float[this.m_nOutputs];

            // Do the x values
            float[] fX = new float[m_nInputs];
            for (int i = 0; i < m_nInputs; i++)
            {
                // Restrict the value
                fX[i] = Math.Min(Math.Max(pInputs[i], m_fDomain[2 * i]), m_fDomain[2 * i + 1]);

                // Convert it
                fX[i] = Interpolate(fX[i],
                    m_fDomain[2 * i], m_fDomain[2 * i + 1],
                    m_fEncode[2 * i], m_fEncode[2 * i + 1]);

                // Make sure it still conforms to the requested Size
                fX[i] = Math.Min(Math.Max(fX[i], 0), m_nSize[i] - 1);
            }

            // Start calculating the sample positions for each neighboring sample
            // and the interpolant values.
            // Get the real number based on the array of indexes.
            float fP = 0;
            int nMul = 1;
            for (int i = 0; i < m_nInputs; i++)
            {
                if (i == 0)
                    fP += fX[i];
                else
                    fP += (float)((nMul) * Math.Round(fX[i]));
                nMul *= this.m_nSize[i];// index into array
            }

            // Get the neighboring samples sample #X
            int nI1 = (int)fP;
            int nI2 = (int)Math.Ceiling(fP);

            // Get the interpolation R
            float fR = fP - nI1;

            // Now convert them to addresses to peek into
            // Sub-byte depths address bits/2-bit units/nibbles, 12 bits addresses nibbles
            int nUnit = (this.m_nBPS == 12) ? 4 : Math.Min(this.m_nBPS, 8);
            nI1 = (int)((long)nI1 * this.m_nBPS * this.m_nOutputs / nUnit);
            nI2 = (int)((long)nI2 * this.m_nBPS * this.m_nOutputs / nUnit);

            // Interpolate each output between the neighboring samples
            for (int i = 0; i < this.m_nOutputs; i++)
            {
                // Actual 'pixel value'
                long nP1 = 0;
                long nP2 = 0;

                // Interpolated sample value
                long nPix = 0;

                // Collect the neighboring sample values
                switch (this.m_nBPS)
                {
                    case 1:
                        nP1 = (m_bData[nI1 / 8] >> (7 - (nI1 % 8))) & 0x01;
                        nP2 = (m_bData[nI2 / 8] >> (7 - (nI2 % 8))) & 0x01;
                        break;
                    case 2:
                        nP1 = (m_bData[nI1 / 4] >> ((3 - (nI1 % 4)) * 2)) & 0x03;
                        nP2 = (m_bData[nI2 / 4] >> ((3 - (nI2 % 4)) * 2)) & 0x03;
                        break;
                    case 4:
                        nP1 = (m_bData[nI1 / 2] >> ((1 - (nI1 % 2)) * 4)) & 0x0F;
                        nP2 = (m_bData[nI2 / 2] >> ((1 - (nI2 % 2)) * 4)) & 0x0F;
                        break;
                    case 8:
                        nP1 = m_bData[nI1];
                        nP2 = m_bData[nI2];
                        break;
                    case 12:
                        nP1 = ((m_bData[nI1 / 2] >> ((1 - (nI1 % 2)) * 4)) & 0x0F) << 8;
                        nP2 = ((m_bData[nI2 / 2] >> ((1 - (nI2 % 2)) * 4)) & 0x0F) << 8; nI1++; nI2++;
                        nP1 += ((m_bData[nI1 / 2] >> ((1 - (nI1 % 2)) * 4)) & 0x0F) << 4;
                        nP2 += ((m_bData[nI2 / 2] >> ((1 - (nI2 % 2)) * 4)) & 0x0F) << 4; nI1++; nI2++;
                        nP1 += (m_bData[nI1 / 2] >> ((1 - (nI1 % 2)) * 4)) & 0x0F;
                        nP2 += (m_bData[nI2 / 2] >> ((1 - (nI2 % 2)) * 4)) & 0x0F;
                        break;
                    case 16:
                        nP1 = (m_bData[nI1] << 8);
                        nP2 = (m_bData[nI2] << 8); nI1++; nI2++;
                        nP1 += m_bData[nI1];
                        nP2 += m_bData[nI2];
                        break;
                    case 24:
                        nP1 = (m_bData[nI1] << 16);
                        nP2 = (m_bData[nI2] << 16); nI1++; nI2++;
                        nP1 += (m_bData[nI1] << 8);
                        nP2 += (m_bData[nI2] << 8); nI1++; nI2++;
                        nP1 += m_bData[nI1];
                        nP2 += m_bData[nI2];
                        break;
                    case 32:
                        nP1 = ((long)m_bData[nI1] << 24);
                        nP2 = ((long)m_bData[nI2] << 24); nI1++; nI2++;
                        nP1 += (m_bData[nI1] << 16);
                        nP2 += (m_bData[nI2] << 16); nI1++; nI2++;
                        nP1 += (m_bData[nI1] << 8);
                        nP2 += (m_bData[nI2] << 8); nI1++; nI2++;
                        nP1 += m_bData[nI1];
                        nP2 += m_bData[nI2];
                        break;
                }

                // Calculate
                nPix = (long)((nP1 + ((nP2 - nP1) * fR)) + 0.5f);

                // Advance to the next output
                nI1++;
                nI2++;

                // Map the value using the Decode.
                fOut[i] = Interpolate(nPix, 0, (1L << m_nBPS) - 1, m_fDecode[2 * i], m_fDecode[2 * i + 1]);

                // Restrict
                fOut[i] = Math.Min(Math.Max(fOut[i], m_fRange[2 * i]), m_fRange[2 * i + 1]);
            }

            // Return the interpolated value.
            return fOut;
        }
        #endregion

        #region Public Properties
        /// <summary>The number of inputs.</summary>
        public override int Inputs
        {
            get { return this.m_nInputs; }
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
